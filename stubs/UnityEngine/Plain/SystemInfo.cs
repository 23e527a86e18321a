// Stand-in for UnityEngine.SystemInfo: tells the family of the operating system this process runs on.
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum OperatingSystemFamily
    {
        Other,
        MacOSX,
        Windows,
        Linux
    }

    public static class SystemInfo
    {
        public static OperatingSystemFamily operatingSystemFamily =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? OperatingSystemFamily.Windows :
            RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? OperatingSystemFamily.MacOSX :
            RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? OperatingSystemFamily.Linux :
            OperatingSystemFamily.Other;
    }
}
