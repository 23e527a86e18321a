/// <summary>
/// Process-wide static slots for an application id and a launch id.
/// </summary>
public static class ProductionTerminalLink
{
	public static long applicationId;

	public static string launchId;
}
