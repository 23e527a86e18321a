// Stand-in for Mirror.NetworkConnection: the in-process link between the host's server and its own client.
namespace Mirror
{
    public class NetworkConnection
    {
        public bool isAuthenticated;
        public bool isReady;
        public int connectionId;
        public NetworkIdentity identity;
    }
}
