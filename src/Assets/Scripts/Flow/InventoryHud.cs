/*
 * Gives lazy access to one InventoryHud scene object. The object holds flags for whether the HUD
 * is open and whether its slots need rebuilding or sorting.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public class InventoryHud : MonoBehaviour
{
    public static InventoryHud _instance;

    public static InventoryHud instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("InventoryHud").AddComponent<InventoryHud>();
            }
            return _instance;
        }
    }

    public bool isOpen;
    public bool needsSlotRebuild;
    public bool needsSortSlot;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetConstructionSetToDefaultIfInConstruction()
    {
    }
}
