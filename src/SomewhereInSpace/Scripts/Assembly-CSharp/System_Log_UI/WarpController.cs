/// <summary>
/// Holds one static integer, systemIndexCheck, shared across the process.
/// </summary>
public static class WarpController
{
    public static int systemIndexCheck;
}
