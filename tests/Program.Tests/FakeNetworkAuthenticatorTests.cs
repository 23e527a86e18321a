/*
 * A host-mode auth request is handled only once the authenticator has started its server side, and
 * that handler marks the local connection authenticated.
 */
using Mirror;
using UnityEngine;
using Xunit;

public class FakeNetworkAuthenticatorTests
{
    [Fact]
    public void HostClientAuthRequestReachesTheServerHandlerWhichAcceptsTheConnection()
    {
        EngineLoop.Reset();
        NetworkServer.localConnection.isAuthenticated = false;
        var auth = new GameObject("NetworkManager").AddComponent<FakeNetworkAuthenticator>();

        auth.OnClientAuthenticate();
        Assert.False(NetworkServer.localConnection.isAuthenticated);

        auth.OnStartServer();
        auth.OnClientAuthenticate();
        Assert.True(NetworkServer.localConnection.isAuthenticated);
    }
}
