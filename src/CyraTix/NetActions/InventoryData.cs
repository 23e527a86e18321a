using System;
using System.Collections.Generic;

[Serializable]
public struct InventoryData
{
    public List<ResourceStack> items;
}
