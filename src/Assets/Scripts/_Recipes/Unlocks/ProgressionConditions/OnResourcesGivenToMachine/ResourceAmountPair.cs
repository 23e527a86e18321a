/*
 * Resource and amount pair that compares by resource id only, so two pairs for the same resource
 * with different amounts are equal and hash alike. Serializable holds the id and amount for
 * MessagePack, which uses the field names as keys.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceAmountPair : IEqualityComparer<ResourceAmountPair>
{
    public int resourceId;
    public int amount;
    public ResourceInfo info;

    public ResourceAmountPair(ResourceInfo info, int amount)
    {
        this.info = info;
        // info must be non-null here; its uniqueId is copied once and is not refreshed if info
        // changes later.
        resourceId = info.uniqueId;
        this.amount = amount;
    }

    #region IEqualityComparer
    public bool Equals(ResourceAmountPair x, ResourceAmountPair y)
    {
        return x.resourceId == y.resourceId;
    }

    public int GetHashCode(ResourceAmountPair obj)
    {
        return obj.resourceId;
    }

    #endregion
    public void Increment(int amount = 1)
    {
        this.amount += amount;
    }

    public Serializable ToSerializable()
    {
        // The info field receives the resource id, not the ResourceInfo object.
        return new Serializable { info = resourceId, amount = amount };
    }

    [System.Serializable]
    [MessagePack.MessagePackObject(true)]
    public struct Serializable
    {
        public int info;
        public int amount;
    }
}
