// Stand-in for UnityEngine.Cursor: keeps the lock state that is set; no pointer is drawn.
namespace UnityEngine
{
    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }
}
