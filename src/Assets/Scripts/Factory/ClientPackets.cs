/*
 * Declares a Mirror network message that carries four integers for a mineable destruction request
 * to the host.
 */
using System.Runtime.CompilerServices;
using Mirror;

public static class ClientPackets
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SimulateClientMessages(ServerActionInfo actionInfo)
    {
    }

    /// <summary>
    /// Mirror builds serialization from the public fields, so their types and order define what
    /// client and host exchange.
    /// </summary>
    public struct MineableDestructionRequestToHost : NetworkMessage
    {
        public int index;
        public int cachedAsset;
        public int stripping;
        public int repId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MineableDestructionRequestToHost(int index, int cachedAsset, int stripping, int repId)
        {
            this.index = index;
            this.cachedAsset = cachedAsset;
            this.stripping = stripping;
            this.repId = repId;
        }
    }
}
