// Stand-in for Rewired.InputAction: an action of the input manager's map.
namespace Rewired
{
    public sealed class InputAction
    {
    }
}
