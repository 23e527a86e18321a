// Stand-in for Rewired.ControllerElementType: whether a bound element is an axis or a button.
namespace Rewired
{
    public enum ControllerElementType
    {
        Axis,
        Button
    }
}
