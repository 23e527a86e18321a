// Stand-in for UnityEngine.InputSystem: the keyboard and the mouse are the devices present; their input is what the host or a test queued (see Input).
namespace UnityEngine.InputSystem
{
    public class InputDevice
    {
    }

    public sealed class Keyboard : InputDevice
    {
        public static Keyboard current { get; } = new Keyboard();
    }

    public sealed class Mouse : InputDevice
    {
        public static Mouse current { get; } = new Mouse();
    }
}

namespace UnityEngine.InputSystem.Users
{
    using System.Collections.Generic;

    public struct InputUser
    {
        static readonly List<InputDevice> s_PairedDevices = new List<InputDevice>();

        public static InputUser PerformPairingWithDevice(InputDevice device)
        {
            if (!s_PairedDevices.Contains(device)) s_PairedDevices.Add(device);
            return default;
        }
    }
}
