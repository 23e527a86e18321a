// Stand-in for Rewired.InputMapCategory: a category of the input manager's maps.
namespace Rewired
{
    public sealed class InputMapCategory
    {
    }
}
