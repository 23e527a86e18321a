/*
 * Log entry for an activated tech unlock, keyed by the unlock's hash, that shows its display name
 * in the highlight colour after "Activated: ".
 */
using UnityEngine;
using MessagePack;

public class TechActivatedSystemMessage : SystemMessageInfo
{
    public Unlock unlock;

    public override MessageType type => MessageType.TechActivated;
    public override int ID => unlock.GetHashCode();

    public TechActivatedSystemMessage(Unlock unlock, string senderDisplayName = "")
    {
        this.unlock = unlock;
        this.senderDisplayName = senderDisplayName;
    }

    public override string ToString()
    {
        return $"Activated: {GetTextHighlightColor()}{unlock.displayName}</color>";
    }
}
