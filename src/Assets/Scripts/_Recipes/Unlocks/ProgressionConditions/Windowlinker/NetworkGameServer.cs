/*
 * Static event carrying a synchronized machine placement result and its data.
 */
using UnityEngine.Events;

public static class NetworkGameServer
{
    public static UnityEvent<SynchronizedMachinePlaceResult, ServerSynchronizedMachinePlaceData> s_OnSynchronizedMachinePlaced = new UnityEvent<SynchronizedMachinePlaceResult, ServerSynchronizedMachinePlaceData>();
}
