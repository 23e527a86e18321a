/// <summary>
/// Shared networking constants, including a 16384 cap named for batched voxel packets.
/// </summary>
public static class NetStatics
{
    public const int MAX_BATCH_VOXEL_PACKET_SIZE = 16384;
    public const int PLAYERCOUNT_OPTION = 0;
}
