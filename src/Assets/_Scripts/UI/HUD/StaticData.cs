public static class StaticData
{
    public static float blobberTimeout;
}
