using System.Runtime.CompilerServices;

/// <summary>
/// Reports a fixed network slot limit of 255, the largest byte value.
/// </summary>
public static class NetworkResourceData {

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetNetworkMaxSlotCount() {
        return byte.MaxValue;
    }
}
