// Stand-in for Rewired.Controller: an input device; only the keyboard and the mouse are attached here.
namespace Rewired
{
    public class Controller
    {
        public readonly ControllerType type;
        public int deviceIndex;

        internal Controller(ControllerType type)
        {
            this.type = type;
        }
    }
}
