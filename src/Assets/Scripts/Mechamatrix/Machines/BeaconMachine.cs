/*
 * Handles beacons, which have no per-tick logic here. Every instance is flagged as
 * always-connected site supply. Building, streaming in and deconstructing each pass the instance's
 * overworld entry to BaseOverworldBuildable, and streaming in calls the same build hook as
 * OnBuild, so that hook runs again each time the beacon streams in.
 */
using System.Runtime.CompilerServices;

public class BeaconDefinition : MachineDefinition<BeaconInstance, BeaconDefinition> {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineTypeEnum GetInstanceType() => MachineTypeEnum.Beacon;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitInstance(ref BeaconInstance newInstance) {
        newInstance.myDef = this;

        newInstance.commonInfo.isSiteAlwaysConnectedSupply = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnBuild(MachineInstanceRef<BeaconInstance> instRef, in SaveState.BuildableSaveData saveData) {
        BaseOverworldBuildable.OnBeaconBuild(instRef.Get().commonInfo.overworldEntry);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnDeconstruct(ref BeaconInstance erasedInstance) {
        BaseOverworldBuildable.OnBeaconDeconstruct(erasedInstance.commonInfo.overworldEntry);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStreamIn(
        ref StreamedMachineData<BeaconInstance, BeaconDefinition> streamedData,
        ref BeaconInstance inst) {
        BaseOverworldBuildable.OnBeaconBuild(inst.commonInfo.overworldEntry);
    }
}
