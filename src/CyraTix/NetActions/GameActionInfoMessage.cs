/*
 * Mirror network message carrying one network action info.
 */
using Mirror;

public struct GameActionInfoMessage : NetworkMessage
{
    public NetworkActionInfo actionInfo;

    public GameActionInfoMessage(NetworkActionInfo actionInfo)
    {
        this.actionInfo = actionInfo;
    }
}
