// Stand-in for UnityEngine.Application: a player running on this machine, data kept under the user's folder.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isPlayer => true;
        public static bool isBatchMode => true;
        public static int targetFrameRate { get; set; } = -1;
        public static string version => "1.0";
        public static SystemLanguage systemLanguage => SystemLanguage.English;

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PROGRAM_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Program");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit() => Quit(0);

        public static void Quit(int exitCode)
        {
            Debug.Log("[Application] quit");
            quitRequested = true;
        }

        /// <summary>Not a Unity API: set when the program asked to quit, so that the host can stop.</summary>
        public static bool quitRequested { get; internal set; }
    }

    public enum SystemLanguage { English, French, German, Italian, Spanish, SpanishLatin, Portuguese, Unknown }
}
