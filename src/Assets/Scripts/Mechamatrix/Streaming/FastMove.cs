/*
 * Copies a struct value from one location into an out variable.
 */
using System.Runtime.CompilerServices;

public static class FastMove {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void FromTo<T>(ref T from, out T to) where T : struct {
        to = from;
    }
}
