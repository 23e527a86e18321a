/*
 * Serializable slot entry pointing to one ResourceInfo.
 */
using System;

[Serializable]
public struct VisibleSlot
{
    public ResourceInfo rInfo;
}
