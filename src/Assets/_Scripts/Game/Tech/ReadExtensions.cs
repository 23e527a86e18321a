/*
 * Returns a shallow copy of an array, or null for null input.
 */
using System.Runtime.CompilerServices;

public static class ReadExtensions
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static T[] ArrayClone<T>(T[] source)
	{
		if (source == null)
			return null;

		return (T[])source.Clone();
	}
}
