// Stand-in for Rewired.Keyboard: the keyboard controller.
namespace Rewired
{
    public sealed class Keyboard : Controller
    {
        internal Keyboard() : base(ControllerType.Keyboard) { }
    }
}
