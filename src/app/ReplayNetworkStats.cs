/*
 * Eligible when running as a server, or when no client is active at all.
 */
using Mirror;

public static class ReplayNetworkStats
{
    public static bool CheckEligibility()
    {
        return NetworkServer.active || !NetworkClient.active;
    }
}
