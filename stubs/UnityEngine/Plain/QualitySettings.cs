// Stand-in for UnityEngine.QualitySettings: the quality options keep what is set.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
    }
}
