// Stand-in for Rewired.CustomController: a controller fed by script; none is created here.
namespace Rewired
{
    public class CustomController : Controller
    {
        internal CustomController() : base(ControllerType.Custom) { }
    }
}
