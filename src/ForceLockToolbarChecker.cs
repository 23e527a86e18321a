/// <summary>
/// Reports a toolbar lock only when a player exists and has hasToolbarLock set.
/// </summary>
public static class ForceLockToolbarChecker
{
    public static bool ForcedLockWithPlayerRestriction()
    {
        return Player.instance != null && Player.instance.hasToolbarLock;
    }
}
