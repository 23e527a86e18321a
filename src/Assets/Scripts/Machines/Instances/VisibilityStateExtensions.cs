/*
 * Flag helpers for VisibilityState values and raw bytes.
 */
using System.Runtime.CompilerServices;

public static class VisibilityStateExtensions
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool HasFlagFast(this VisibilityState value, VisibilityState flag)
    {
        // True only when every bit of flag is set, so None always passes.
        return (value & flag) == flag;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AndFlag(ref this byte value, byte mask)
    {
        // Clears in place every bit that is not in mask.
        value &= mask;
    }
}
