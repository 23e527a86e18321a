/*
 * Serializable list of stacks whose indexers stamp each returned stack with its list position, or
 * with -1 when the resource is absent.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct InventoryData
{
    public List<ResourceStack> items;

    public ResourceStack this[int index]
    {
        get
        {
            ResourceStack stack = items[index];
            stack.index = index;
            return stack;
        }
    }

    public ResourceStack this[ResourceInfo info]
    {
        get
        {
            // Matches the first stack whose id equals the resource's unique id.
            int index = items.FindIndex(stack => stack.id == info.uniqueId);
            if (index < 0)
            {
                ResourceStack empty = ResourceStack.CreateEmptyStack();
                empty.index = -1;
                return empty;
            }
            return this[index];
        }
    }
}
