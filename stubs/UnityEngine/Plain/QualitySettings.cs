// Stand-in for UnityEngine.QualitySettings: the quality options keep what is set.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, these settings only store values and change no rendering. vSyncCount starts at
    /// 1.
    /// </summary>
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static ShadowQuality shadows { get; set; }
        public static float terrainDetailDensityScale { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
        public static int globalTextureMipmapLimit { get; set; }
        public static float terrainBasemapDistance { get; set; }
        public static int pixelLightCount { get; set; }
    }

    public enum ShadowQuality { Disable, HardOnly, All }

    public enum AnisotropicFiltering { Disable, Enable, ForceEnable }
}
