using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PedestalInteraction : MonoBehaviour
{
    public static Dictionary<string, PedestalInteraction> findables = new Dictionary<string, PedestalInteraction>();

    public ResourceInfo pickedUpItem;
    public bool pickable = true;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        if (pickedUpItem != null)
        {
            findables[pickedUpItem.name] = this;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TogglePickableState(bool state)
    {
        pickable = state;
    }
}
