// Stand-in for Rewired.Controller: an input device; only the keyboard and the mouse are attached here.
namespace Rewired
{
    public class Controller
    {
        public readonly ControllerType type;
        public readonly int id;
        public readonly string name;
        public int deviceIndex;

        internal Controller(ControllerType type, int id, string name)
        {
            this.type = type;
            this.id = id;
            this.name = name;
        }
    }
}
