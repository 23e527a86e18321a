// Stand-in for UnityEngine.Profiling: no profiler runs here.
namespace UnityEngine.Profiling
{
    public static class Profiler { }
}
