public static class SoundtrackManager
{
	public static long lastUsedTimestamp;
}
