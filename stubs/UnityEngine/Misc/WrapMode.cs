// Stand-in for UnityEngine.WrapMode: how a curve is read past its last key (kept on the curve).
namespace UnityEngine
{
    /// <summary>
    /// Only ClampForever is defined here; Unity's enum also has Default, Once, Clamp, Loop and
    /// PingPong.
    /// </summary>
    public enum WrapMode
    {
        ClampForever = 8
    }
}
