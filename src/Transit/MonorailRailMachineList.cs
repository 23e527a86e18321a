/// <summary>
/// Machine list for transit cables that also returns a cable's track mesh to
/// MonorailTrackMeshManager when the instance is destroyed.
/// </summary>
public class MonorailRailMachineList : MachineInstanceList<TransitCableInstance, TransitCableDefinition> {
    public static MonorailRailMachineList InitListForDef(TransitCableDefinition def) {
        var list = new MonorailRailMachineList();
        list.myType = def.GetInstanceType();
        list.Init(def);
        return list;
    }

    public override void Destroy(int index, uint instance) {
        // Skipped when the mesh manager has not been set up.
        MonorailTrackMeshManager.instance?.EraseForInstance(instance);
        base.Destroy(index, instance);
    }
}
