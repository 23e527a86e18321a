/*
 * Serializable cost entry: a resource id and the quantity needed.
 */
using System;

[Serializable]
public struct BuildCost
{
    public int resourceID;
    public int quantity;
}
