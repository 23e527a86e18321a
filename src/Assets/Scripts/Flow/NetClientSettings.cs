/*
 * Wraps the Mirror client connection for a settings object.
 */
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

public class NetClientSettings : MonoBehaviour
{
    public static NetClientSettings localClient;
    public static NetClientSettings tempClient;
    public static bool shouldDisconnect;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Disconnect()
    {
        if (NetworkClient.active)
        {
            // The disconnect happens only while the client is active, so repeated calls are
            // no-ops.
            NetworkClient.Disconnect();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Shutdown()
    {
        Disconnect();
        // Unity's Destroy takes effect at the end of the frame.
        Destroy(gameObject);
    }
}
