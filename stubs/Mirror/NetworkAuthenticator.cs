// Stand-in for Mirror.NetworkAuthenticator: the base of an authenticator; accepting marks the connection authenticated.
using UnityEngine;

namespace Mirror
{
    public abstract class NetworkAuthenticator : MonoBehaviour
    {
        public virtual void OnStartServer() { }

        public virtual void OnStartClient() { }

        public abstract void OnServerAuthenticate(NetworkConnection conn);

        public abstract void OnClientAuthenticate();

        protected void ServerAccept(NetworkConnection conn)
        {
            conn.isAuthenticated = true;
        }

        protected void ClientAccept()
        {
            NetworkClient.connection.isAuthenticated = true;
        }
    }
}
