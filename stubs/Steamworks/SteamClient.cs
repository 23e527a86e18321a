// Stand-in for Steamworks.SteamClient: Steam is not signed in here, so the user's id is the empty one.
namespace Steamworks
{
    public static class SteamClient
    {
        public static SteamId SteamId => default;
        public static bool IsValid => false;
    }
}
