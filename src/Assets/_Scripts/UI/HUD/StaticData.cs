public static class StaticData
{
    public static float blobberTimeout;
    public static float maximumDeltaTimestep = 1f / 3f;
}
