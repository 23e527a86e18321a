/*
 * Value type carrying the slot index of a tap.
 */
using System.Runtime.CompilerServices;

public struct OnTapCallback
{
	public int slot;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public OnTapCallback(int slot)
	{
		this.slot = slot;
	}
}
