// Stand-in for Rewired.Pole: the direction an axis element contributes.
namespace Rewired
{
    public enum Pole
    {
        Positive,
        Negative
    }
}
