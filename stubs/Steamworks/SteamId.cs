// Stand-in for Steamworks.SteamId: a Steam user id, written as its number.
namespace Steamworks
{
    public struct SteamId
    {
        public ulong Value;

        public override string ToString() => Value.ToString();
    }
}
