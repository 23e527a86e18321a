using System.Collections.Generic;
using UnityEngine;

public class MachineInventory : MonoBehaviour
{
    public List<ResourceStack> stacks = new List<ResourceStack>();

    public int GetInventoryCount()
    {
        return stacks.Count;
    }

    public ResourceStack GetResourceStack(int index)
    {
        return stacks[index];
    }

    public void RemoveResource(int amount, int index)
    {
        ResourceStack stack = stacks[index];
        stack.count -= amount;
        if (stack.count <= 0)
        {
            stack = ResourceStack.CreateEmptyStack();
        }
        stacks[index] = stack;
    }
}
