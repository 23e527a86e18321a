// Stand-in for Rewired.Windows.Lib.XInput.XboxController: the element ids of an Xbox pad.
namespace Rewired.Windows.Lib.XInput
{
    public static class XboxController
    {
        public const int Dpad = 16;
    }
}
