using System.Runtime.CompilerServices;
using UnityEngine;

public class BuildingWithInventory : MonoBehaviour
{
    public BuilderInfo buildableType;
    public Inventory inventory;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BuilderInfo GetBuildableType()
    {
        return buildableType;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PopulateInventoryFromBuilding()
    {
        inventory = new Inventory();
    }
}
