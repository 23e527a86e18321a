/*
 * Lazily created ScriptableObject singleton that holds the equip lists for the hand and pickaxe
 * inventories. When no instance was assigned, the first read creates an empty one in memory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResourceConfiguration : ScriptableObject
{
    public static ResourceConfiguration _instance;

    public static ResourceConfiguration instance
    {
        get
        {
            // Unity's overloaded == also treats a destroyed object as null, so a destroyed
            // instance gets replaced.
            if (_instance == null)
            {
                _instance = CreateInstance<ResourceConfiguration>();
            }
            return _instance;
        }
    }

    public InventoryConfiguration handInventory = new InventoryConfiguration();
    public InventoryConfiguration pickaxeInventory = new InventoryConfiguration();

    [Serializable]
    public class InventoryConfiguration
    {
        public List<ResourceInfo> equip = new List<ResourceInfo>();
    }
}
