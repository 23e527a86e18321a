// Stand-in for Mirror.NetworkIdentity: gives a networked object its id; in the host every object belongs to the host's own connection.
using UnityEngine;

namespace Mirror
{
    public sealed class NetworkIdentity : MonoBehaviour
    {
        static uint s_NextNetId;

        uint m_NetId;

        public uint netId
        {
            get
            {
                if (m_NetId == 0) m_NetId = ++s_NextNetId;
                return m_NetId;
            }
        }

        public NetworkConnectionToClient connectionToClient => NetworkServer.active ? NetworkServer.localConnection : null;
    }
}
