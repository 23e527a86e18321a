/*
 * Info with no fields whose processing on a client does nothing.
 */
using System;
using System.Runtime.CompilerServices;

[System.Serializable]
public class EmptyNetworkInfo : NetworkActionInfo
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessOnClient()
	{
	}
}
