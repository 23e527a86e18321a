using Steamworks;

public static class CloudSave
{
	public static bool CloudSaveUsable()
	{
		return SteamClient.SteamId.Value != 0;
	}
}
