// Stand-in for Mirror.NetworkServer: the host's server part, handing each message its client sends to the handler registered for its type.
using System;
using System.Collections.Generic;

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

        public static readonly NetworkConnection localConnection = new NetworkConnection();

        public static void RegisterHandler<T>(Action<NetworkConnection, T> handler, bool requireAuthentication = true) where T : struct, NetworkMessage
        {
            s_Handlers[typeof(T)] = new Handler { callback = handler, requireAuthentication = requireAuthentication };
        }

        internal static void Receive<T>(NetworkConnection conn, T message) where T : struct, NetworkMessage
        {
            if (!s_Handlers.TryGetValue(typeof(T), out var h)) return;
            if (h.requireAuthentication && !conn.isAuthenticated) return;
            ((Action<NetworkConnection, T>)h.callback)(conn, message);
        }
    }
}
