using System.Collections.Generic;
using UnityEngine;

public class ResourceAmountPair : IEqualityComparer<ResourceAmountPair>
{
    public int resourceId;
    public int amount;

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
}
