/*
 * Models a platform lobby with its ids and a validity flag. Creating and joining report their
 * results through a callback that takes the lobby, a socket error and a message.
 */
using System;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

public class PlatformLobby
{
    public ulong PlatformLobbyId;
    public bool IsValid;
    public PlatformLobby CurrentLobby;
    public ulong pendingLobbyId;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int FirstFreeLobbySlot()
    {
        return 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CreateLobby(int slot, Action<PlatformLobby, SocketError, string> callback, object context)
    {
        callback?.Invoke(null, SocketError.NotConnected, "Not signed in");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void JoinLobby(PlatformLobby lobby, Action<PlatformLobby, SocketError, string> callback, object context)
    {
        callback?.Invoke(lobby, SocketError.NotConnected, "Not signed in");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InviteToLobby(PlatformUserId user, bool a, bool b)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShowInviteUI()
    {
    }
}
