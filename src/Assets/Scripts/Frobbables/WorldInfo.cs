using Mirror;

public static class WorldInfo
{
    public static bool isSinglePlayer => FlowManager.isSinglePlayerGame;

    public static bool isMultiplayer => !FlowManager.isSinglePlayerGame;

    public static bool isServer => NetworkServer.active;

    public static bool isDedicatedServer => NetworkServer.active && !NetworkClient.active;
}
