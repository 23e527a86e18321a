/// <summary>
/// Holds a single static flag for network mode.
/// </summary>
public static class TimeMaster
{
	public static bool networkMode;
}
