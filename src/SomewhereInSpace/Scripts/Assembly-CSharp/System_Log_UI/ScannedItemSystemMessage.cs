/*
 * Log entry for a scanned unlock, keyed by the unlock's hash, that shows its display name in the
 * highlight colour after "Scanned: ".
 */
using UnityEngine;

public class ScannedItemSystemMessage : SystemMessageInfo
{
    public Unlock unlock;

    public override MessageType type => MessageType.Scanned;
    public override int ID => unlock.GetHashCode();

    public ScannedItemSystemMessage(Unlock unlock, string senderDisplayName = "")
    {
        this.unlock = unlock;
        this.senderDisplayName = senderDisplayName;
    }

    public override string ToString()
    {
        return $"Scanned: {GetTextHighlightColor()}{unlock.displayName}</color>";
    }
}
