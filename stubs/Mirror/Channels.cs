// Stand-in for Mirror.Channels: the ids of the transport's channels.
namespace Mirror
{
    public static class Channels
    {
        public const int Reliable = 0;
    }
}
