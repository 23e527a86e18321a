// Plain stand-in for the game's controller rumble: no controller is connected here, so it keeps what is set.
public static class RumbleChecker
{
    public static bool vibration;

    public static void setVibration(bool enabled)
    {
        vibration = enabled;
    }
}
