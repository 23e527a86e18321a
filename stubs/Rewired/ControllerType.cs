// Stand-in for Rewired.ControllerType: the kinds of input device.
namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick,
        Custom
    }
}
