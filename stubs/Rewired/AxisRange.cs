// Stand-in for Rewired.AxisRange: which part of an axis an action is bound to.
namespace Rewired
{
    public enum AxisRange
    {
        Full,
        Positive,
        Negative
    }
}
