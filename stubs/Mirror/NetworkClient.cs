// Stand-in for Mirror.NetworkClient: the host's own client; what it sends reaches the server in this process at once.
namespace Mirror
{
    public static class NetworkClient
    {
        public static readonly NetworkConnection connection = new NetworkConnection();

        public static void Send<T>(T message) where T : struct, NetworkMessage
        {
            NetworkServer.Receive(NetworkServer.localConnection, message);
        }
    }
}
