// Stand-in for Rewired.ControllerStatusChangedEventArgs: tells which controller was connected or disconnected.
namespace Rewired
{
    public sealed class ControllerStatusChangedEventArgs
    {
    }
}
