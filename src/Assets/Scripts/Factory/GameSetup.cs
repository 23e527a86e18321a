/// <summary>
/// Fixed rates shared by the game: simulation and multiplayer ticks per second, and the multiplayer
/// idle sync time in milliseconds.
/// </summary>
public static class GameSetup
{
    public const int SIM_TICKS_PER_SECOND = 64;
    public const int MULTIPLAYER_TICKS_PER_SECOND = 32;
    public const int MULTIPLAYER_SYNC_IDLE_TIME_IN_MS = 1000;
}
