/*
 * Pairs a machine reference with its saved buildable data, so the saved inventories can be loaded
 * into the live machine.
 */
using System.Runtime.CompilerServices;

public class BuildingWithInventory
{
    public GenericMachineInstanceRef machineRef;
    public SaveState.BuildableSaveData saveData;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BuildingWithInventory(GenericMachineInstanceRef machineRef, SaveState.BuildableSaveData saveData)
    {
        this.machineRef = machineRef;
        this.saveData = saveData;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BuilderInfo GetBuildableType()
    {
        return machineRef.builderInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PopulateInventoryFromBuilding()
    {
        // Loading happens only when the machine reference is valid and saved inventories exist;
        // otherwise the machine's inventories are left as they are.
        if (machineRef.IsValid() && saveData.inventories != null)
        {
            // The inventories list is passed by reference, so LoadInventories writes into the
            // machine's own storage.
            saveData.LoadInventories(ref machineRef.GetInventoriesList());
        }
    }
}
