// Stand-in for Mirror.NetworkServer: the host's server part; it is active once the game starts a host, and hands each message to the handlers registered in this process.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public static class NetworkServer
    {
        sealed class Handler
        {
            public Delegate callback;
            public bool requireAuthentication;
        }

        static readonly Dictionary<Type, Handler> s_Handlers = new Dictionary<Type, Handler>();

        public static readonly NetworkConnectionToClient localConnection = new NetworkConnectionToClient(0);

        public static readonly Dictionary<int, NetworkConnectionToClient> connections = new Dictionary<int, NetworkConnectionToClient>();

        public static bool active { get; private set; }

        public static bool localClientActive => active && NetworkClient.active;

        public static void RegisterHandler<T>(Action<NetworkConnection, T> handler, bool requireAuthentication = true) where T : struct, NetworkMessage
        {
            s_Handlers[typeof(T)] = new Handler { callback = handler, requireAuthentication = requireAuthentication };
        }

        internal static void Receive<T>(NetworkConnection conn, T message) where T : struct, NetworkMessage
        {
            if (!s_Handlers.TryGetValue(typeof(T), out var h)) return;
            // A message that needs authentication from an unauthenticated connection is only
            // dropped here, unlike Mirror, which also disconnects that connection.
            if (h.requireAuthentication && !conn.isAuthenticated) return;
            ((Action<NetworkConnection, T>)h.callback)(conn, message);
        }

        internal static void StartHost()
        {
            active = true;
            connections[localConnection.connectionId] = localConnection;
            NetworkClient.ConnectLocal();
        }

        public static void StartSteamHost() => StartHost();

        public static void StartEpicHost() => StartHost();

        public static void Shutdown()
        {
            active = false;
            connections.Clear();
            localConnection.isReady = false;
        }

        public static void SendToAll<T>(T message, int channelId = Channels.Reliable) where T : struct, NetworkMessage
        {
            if (active) NetworkClient.Receive(message);
        }

        public static void SendToReady<T>(T message, int channelId = Channels.Reliable) where T : struct, NetworkMessage
        {
            if (active && localConnection.isReady) NetworkClient.Receive(message);
        }

        public static void SendToClientOfPlayer<T>(NetworkIdentity identity, T message, int channelId = Channels.Reliable) where T : struct, NetworkMessage
        {
            // The identity is ignored and the message goes to the host's own client, unlike
            // Mirror, which sends it only to the connection that owns that identity.
            if (active) NetworkClient.Receive(message);
        }

        public static void SendToClientOfPlayer<T>(NetworkIdentity identity, int channelId, T message) where T : struct, NetworkMessage
        {
            if (active) NetworkClient.Receive(message);
        }

        public static void SendToNearClients<T>(GameObject origin, int channelId, T message) where T : struct, NetworkMessage
        {
            if (active) NetworkClient.Receive(message);
        }
    }
}
