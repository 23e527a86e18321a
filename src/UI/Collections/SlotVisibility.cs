/*
 * Serializable wrapper around a single VisibleSlot value.
 */
using System;

[Serializable]
public struct SlotVisibility
{
    public VisibleSlot slot;
}
