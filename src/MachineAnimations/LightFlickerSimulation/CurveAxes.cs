/*
 * Serializable per-axis flags; ContainsTrue reports whether at least one axis is set.
 */
using System;
using System.Runtime.CompilerServices;

namespace MachineAnimations
{
	[Serializable]
	public struct CurveAxes
	{
		public bool x;
		public bool y;
		public bool z;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ContainsTrue()
		{
			return x || y || z;
		}
	}
}
