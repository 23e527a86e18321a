/*
 * Declares a static bool event; only this class can raise it.
 */
using System;

public static class EventInfo
{
	public static event Action<bool> onBufferSwapped;
}
