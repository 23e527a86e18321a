public static class Constants
{
    public static bool buildReqIsFree;
    public static bool allowGridDirection;
}
