/*
 * Mirror network message carrying one action name string.
 */
using Mirror;

public struct GameActionMessage : NetworkMessage
{
    public string action;

    public GameActionMessage(string action)
    {
        this.action = action;
    }
}
