public class MonorailRailMachineList : MachineInstanceList<TransitCableInstance, TransitCableDefinition> {
    public override void Destroy(int index, uint instance) {
        MonorailTrackMeshManager.instance.EraseForInstance(instance);
        base.Destroy(index, instance);
    }
}
