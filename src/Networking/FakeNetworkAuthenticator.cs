using Mirror;
using UnityEngine;

// Enable & Disable the MonoBehavior via the Mirror.NetworkManager parent's Inspector.
public partial class FakeNetworkAuthenticator : NetworkAuthenticator
{
    // Called when server starts, used to set up server message handlers
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnStartServer()
    {
        // Passing false lets the message arrive before the connection is authenticated, which is
        // required because this message is the authentication step.
        NetworkServer.RegisterHandler<AuthRequestMessage>(OnAuthRequestMessage, false);
    }

    // Called when a client joins server
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnServerAuthenticate(NetworkConnection conn)
    {
    }

    // Receive message from client containing their unique ID & send response
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnAuthRequestMessage(NetworkConnection conn, AuthRequestMessage msg)
    {
        // Every request is accepted; the message contents are not read.
        ServerAccept(conn);
    }

    // Called when a client starts
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnStartClient()
    {

    }

    // Sends the client's unique ID to the server
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnClientAuthenticate()
    {
        // The uid is the local Steam ID as a decimal string.
        NetworkClient.Send(new AuthRequestMessage
        {
            uid = Steamworks.SteamClient.SteamId.ToString()
        });
    }

    // Server's response message handler
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnAuthResponseMessage(AuthResponseMessage msg)
    {
        ClientAccept();
    }

    // Message expected by server containing unique ID
    public struct AuthRequestMessage : NetworkMessage
    {
        public string uid;
    }

}
