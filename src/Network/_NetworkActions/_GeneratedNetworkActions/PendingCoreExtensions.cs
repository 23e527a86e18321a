/*
 * Finds the index of the pending core at the given grid coordinates in an array.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace RFLib.Extensions
{
	public static class PendingCoreExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetIndexAtCoordinates(this MemoryTreeInstance.PendingCore[] cores, Vector3Int coordinates)
		{
			if (cores == null)
			{
				return -1;
			}
			for (int i = 0; i < cores.Length; i++)
			{
				// Returns the first matching index; a null array and a miss both return -1.
				if (cores[i].place == coordinates)
				{
					return i;
				}
			}
			return -1;
		}
	}
}
