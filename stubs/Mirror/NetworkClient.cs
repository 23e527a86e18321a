// Stand-in for Mirror.NetworkClient: the host's own client; it connects only to the server in this process, and what it sends reaches that server at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public static class NetworkClient
    {
        static readonly Dictionary<Type, Delegate> s_Handlers = new Dictionary<Type, Delegate>();

        public static readonly NetworkConnection connection = new NetworkConnection();

        public static bool active { get; private set; }

        public static NetworkIdentity localPlayer { get; internal set; }

        public static float localTimeInFixedUpdate => Time.time;

        internal static void Receive<T>(T message) where T : struct, NetworkMessage
        {
            if (active && s_Handlers.TryGetValue(typeof(T), out var h)) ((Action<T>)h)(message);
        }

        public static void RegisterHandler<T>(Action<T> handler, bool requireAuthentication = true) where T : struct, NetworkMessage
        {
            // requireAuthentication is ignored here, unlike Mirror, which holds such a handler
            // back until the connection is authenticated.
            s_Handlers[typeof(T)] = handler;
        }

        internal static void ConnectLocal()
        {
            active = NetworkServer.active;
            connection.isReady = active;
            NetworkServer.localConnection.isReady = active;
            NetworkServer.localConnection.isAuthenticated = active;
        }

        public static void Send<T>(T message, int channelId = Channels.Reliable) where T : struct, NetworkMessage
        {
            NetworkServer.Receive(NetworkServer.localConnection, message);
        }

        public static void StartLocalClient(int port) => ConnectLocal();

        public static void StartSteamClient(int lobbyId) { }

        public static void StartEpicClient() { }

        public static void Disconnect()
        {
            active = false;
            connection.isReady = false;
        }
    }
}
