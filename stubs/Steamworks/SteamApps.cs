// Stand-in for Steamworks.SteamApps: Steam is not signed in here, so the game's language is the empty one.
namespace Steamworks
{
    public static class SteamApps
    {
        public static string GameLanguage => "";
    }
}
