// Stand-in for Rewired.Mouse: the mouse controller; its screen position is the engine's mouse position.
using UnityEngine;

namespace Rewired
{
    public sealed class Mouse : Controller
    {
        internal Mouse() : base(ControllerType.Mouse) { }

        public Vector2 screenPosition => Input.mousePosition;
    }
}
