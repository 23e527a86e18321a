// Stand-in for Mirror.NetworkManager: starts and stops the host; the one instance creates itself on first use, as no scene holds it here.
using UnityEngine;

namespace Mirror
{
    public class NetworkManager : MonoBehaviour
    {
        static NetworkManager s_Singleton;

        public static NetworkManager singleton
        {
            get
            {
                if (s_Singleton == null) s_Singleton = new GameObject("NetworkManager").AddComponent<NetworkManager>();
                return s_Singleton;
            }
        }

        public bool logErrors;
        public bool autoStartServerBuild;
        public bool dontDestroyOnLoad = true;
        public bool waitingForKeyResponse;
        public bool hasKeyResponse;
        public int networkPort;

        public void StartHost(int port)
        {
            networkPort = port;
            NetworkServer.StartHost();
        }

        public static void Shutdown()
        {
            NetworkClient.Disconnect();
            NetworkServer.Shutdown();
        }
    }
}
