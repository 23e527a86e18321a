/*
 * Log entry for collected resources, keyed by the resource's hash so that a later pickup of the
 * same resource refreshes the existing card instead of adding one. Its text is a plus sign and the
 * quantity, followed by the resource name in the highlight colour.
 */
using UnityEngine;

public class CollectionSystemMessage : SystemMessageInfo
{
    public ResourceInfo resource;
    public int quantity;
    public int addedThisFrame;

    public override MessageType type => MessageType.Collection;
    public override int ID => resource.GetHashCode();

    public CollectionSystemMessage(ResourceInfo info, int quantity, int addedThisFrame)
    {
        resource = info;
        this.quantity = quantity;
        this.addedThisFrame = addedThisFrame;
    }

    public override string ToString()
    {
        return $"+{quantity} {GetTextHighlightColor()}{resource.displayName}</color>";
    }

    public override void Update(SystemMessageInfo other)
    {
        base.Update(other);

        // This replaces the count with the newer message's values rather than adding to it, so the
        // card shows whatever total the latest message carried.
        if (other is CollectionSystemMessage)
        {
            quantity = (other as CollectionSystemMessage).quantity;
            addedThisFrame = (other as CollectionSystemMessage).addedThisFrame;
        }
    }
}
