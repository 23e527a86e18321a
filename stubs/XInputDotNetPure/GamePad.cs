// Stand-in for XInputDotNetPure.GamePad: the XInput pads; none is connected here, so vibration goes nowhere.
namespace XInputDotNetPure
{
    public static class GamePad
    {
        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor) { }
    }
}
