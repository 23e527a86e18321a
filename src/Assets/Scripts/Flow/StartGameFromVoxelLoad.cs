/// <summary>
/// Holds the last save load state, starting at NotLoaded.
/// </summary>
public static class StartGameFromVoxelLoad
{
    public static SaveState.LoadState LastState = SaveState.LoadState.NotLoaded;
}
