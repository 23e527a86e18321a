/// <summary>
/// Holds a single constant version label string.
/// </summary>
public static class RFLib_DotNet_2018
{
    public const string VERSION_INFO = "RFLib_DotNet_2018";
}
