// Stand-in for UnityEngine.Profiling.Profiler: no profiler runs here, so samples are opened and closed without effect.
namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static void BeginSample(string name) { }
        public static void EndSample() { }
    }
}
