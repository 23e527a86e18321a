using System.Runtime.CompilerServices;

public static class ClientPackets
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SimulateClientMessages(ServerActionInfo actionInfo)
    {
    }
}
