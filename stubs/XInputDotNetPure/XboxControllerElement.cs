// Stand-in for XInputDotNetPure.XboxControllerElement: the ids of an Xbox pad's stick directions.
namespace XInputDotNetPure
{
    public enum XboxControllerElement
    {
        LeftStickLeft,
        LeftStickRight,
        LeftStickUp,
        LeftStickDown
    }
}
