/*
 * Hands the action to GameManager.instance.ActionAfterNextMonoUpdate to run later.
 */
using System;
using System.Runtime.CompilerServices;

public static class OnePointUpdateTick
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void Run(Action action)
	{
		GameManager.instance.ActionAfterNextMonoUpdate(action);
	}
}
