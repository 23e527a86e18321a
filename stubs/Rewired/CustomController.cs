// Stand-in for Rewired.CustomController: a controller fed by script; none is created here.
namespace Rewired
{
    public class CustomController : Controller
    {
        internal CustomController(int id, string name) : base(ControllerType.Custom, id, name) { }
    }
}
