/*
 * Log entry reporting that the scanner found a resource, keyed by the main resource's hash so that
 * repeated scans of it update one card. It appends ", and nearby area" when othersPresent is set.
 */
using UnityEngine;

public class ResourcesAvaibleSystemMessage : SystemMessageInfo
{
    public ResourceInfo mainResource;
    public bool othersPresent;

    public override MessageType type => MessageType.ResourceAvailable;
    public override int ID => mainResource.GetHashCode();

    public ResourcesAvaibleSystemMessage(ResourceInfo mainResource, bool othersPresent)
    {
        this.mainResource = mainResource;
        this.othersPresent = othersPresent;
    }

    public override string ToString()
    {
        return $"Scanner Found: {GetTextHighlightColor()}{mainResource.displayName}</color>{(othersPresent ? $", and nearby area" : "")}";
    }

    public override void Update(SystemMessageInfo other)
    {
        base.Update(other);

        if(other is ResourcesAvaibleSystemMessage)
        {
            // Only othersPresent is copied, because a matching ID already means the same main
            // resource, and the flag can turn off as well as on.
            othersPresent = (other as ResourcesAvaibleSystemMessage).othersPresent;
        }
    }
}
