// Stand-in for Mirror.NetworkBehaviour: a networked component; in the host its state is the host's, and the start and stop hooks are plain virtual methods.
using UnityEngine;

namespace Mirror
{
    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isServer => NetworkServer.active;

        /// <summary>
        /// Unlike Mirror, every object counts as the local player here.
        /// </summary>
        public bool isLocalPlayer => NetworkClient.active;

        public bool hasAuthority => NetworkClient.active;

        public NetworkIdentity netIdentity => GetComponent<NetworkIdentity>();

        public uint netId => netIdentity != null ? netIdentity.netId : 0;

        public NetworkConnectionToClient connectionToClient => netIdentity != null ? netIdentity.connectionToClient : null;

        public virtual void OnStartServer() { }

        public virtual void OnStopServer() { }

        public virtual void OnStartClient() { }

        public virtual void OnStopClient() { }

        public virtual void OnStartLocalPlayer() { }

        public virtual void OnStopAuthority() { }
    }
}
