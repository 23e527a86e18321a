// Stand-in for Mirror.NetworkConnectionToClient: the server's side of a connection, here the host's own client.
namespace Mirror
{
    public class NetworkConnectionToClient : NetworkConnection
    {
        public NetworkConnectionToClient(int networkConnectionId)
        {
            connectionId = networkConnectionId;
        }

        public void Send<T>(T message, int channelId = Channels.Reliable) where T : struct, NetworkMessage
        {
            if (isReady) NetworkClient.Receive(message);
        }
    }
}
