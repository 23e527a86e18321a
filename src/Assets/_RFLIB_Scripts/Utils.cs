// Plain stand-in for the game's old joystick polling: no controller is connected here, so there is nothing to read.
public static class Utils
{
    public static void GetOldJoystickInputMainThread()
    {
        JoystickManager.instance.oldJoystickController = -1;
    }
}
