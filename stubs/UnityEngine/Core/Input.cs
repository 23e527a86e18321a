// Stand-in for UnityEngine.Input: reads the keys and buttons that the host or a test queued for the next frame
// through InputQueue, the stand-in's own entry (not a Unity API); a key also gives the Rewired actions that the keyboard map gives it.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class InputQueue
    {
        static readonly List<string> s_Next = new List<string>();
        internal static readonly HashSet<string> s_Down = new HashSet<string>();
        static readonly HashSet<string> s_Previous = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, int> s_HeldFrames = new Dictionary<string, int>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>Queues a key (a KeyCode name), a mouse button ("Mouse0") or a Rewired action (name or id) for the next frame.</summary>
        public static void Press(string name) => s_Next.Add(name);

        internal static void BeginFrame()
        {
            s_Previous.Clear();
            foreach (var d in s_Down) s_Previous.Add(d);
            s_Down.Clear();
            foreach (var n in s_Next) foreach (var a in Rewired.KeyboardMap.Expand(n)) s_Down.Add(a);
            s_Next.Clear();
            var held = new Dictionary<string, int>(System.StringComparer.OrdinalIgnoreCase);
            foreach (var d in s_Down) held[d] = s_HeldFrames.TryGetValue(d, out var n) ? n + 1 : 1;
            s_HeldFrames.Clear();
            foreach (var h in held) s_HeldFrames[h.Key] = h.Value;
        }

        /// <summary>True when the name was down in the frame before this one.</summary>
        internal static bool WasDown(string name) => s_Previous.Contains(name);

        /// <summary>How many frames in a row, this one included, the name has been down (0 when it is not down).</summary>
        internal static int HeldFrames(string name) => s_HeldFrames.TryGetValue(name, out var n) ? n : 0;

        /// <summary>True when the name was pressed this frame, compared without case.</summary>
        public static bool IsDown(string name)
        {
            foreach (var d in s_Down)
                if (string.Equals(d, name, System.StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }
    }

    public static class Input
    {
        internal static void BeginFrame() => InputQueue.BeginFrame();

        public static bool GetKeyDown(KeyCode key) => InputQueue.IsDown(key.ToString());
        public static bool GetKey(KeyCode key) => InputQueue.IsDown(key.ToString());
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetMouseButtonDown(int button) => InputQueue.IsDown("Mouse" + button);
        public static bool anyKey => InputQueue.s_Down.Count > 0;
        public static Vector3 mousePosition => Vector3.zero;
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static float GetAxis(string axisName) => 0f;
        public static bool GetButtonDown(string buttonName) => InputQueue.IsDown(buttonName);
    }
}
