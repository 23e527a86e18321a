/// <summary>
/// Holds one shared constant, ProcessingIdx, fixed at zero.
/// </summary>
public static class NetworkMapShared
{
    public const int ProcessingIdx = 0;
}
