// Stand-in for Rewired.ControllerStatusChangedEventArgs: tells which controller was connected or disconnected.
namespace Rewired
{
    public sealed class ControllerStatusChangedEventArgs
    {
        public readonly int controllerId;
        public readonly string name;
        public readonly ControllerType controllerType;

        public ControllerStatusChangedEventArgs(string name, int controllerId, ControllerType controllerType)
        {
            this.name = name;
            this.controllerId = controllerId;
            this.controllerType = controllerType;
        }
    }
}
