using UnityEngine;
using NaughtyAttributes;
using System;

public class WaterWheelDefinition : MachineDefinition<WaterWheelInstance, WaterWheelDefinition> {

    #region Settings

    [Header("Axle Port Settings")]
    [Min(1)]
    public int maxAxleExtensionAmount;
    public int torqueProduction;
    #endregion
    #region MachineDefinition Base
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public override MachineTypeEnum GetInstanceType() { return MachineTypeEnum.WaterWheel; }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public override void InitInstance(ref WaterWheelInstance newInstance) { newInstance.myDef = this; }

    public override void OnBuild(MachineInstanceRef<WaterWheelInstance> instRef, in SaveState.BuildableSaveData saveData) {
        ref var inst = ref instRef.machineInstance;
        inst.axleConnector = new AxleConnector(inst.myDef.AxleNetworkDefinition);
        {
            var gridInfo = inst.GetMyGridInfo();
            PreviewMachine.Instance.axleNetworkManager.InitializeAxleChild<WaterWheelDefinition>(ref inst.axleConnector, gridInfo, PreviewMachine.Instance.axleNetworkManager.HasNeighbor(gridInfo, BuilderInfo.Type.MachineInstance, BuilderInfo.Type.MachineInstance, out int portIndex, out int length) ? portIndex : 0, length);
        }
        base.OnBuild(instRef, saveData);
    }

    public override void OnDeconstruct(ref WaterWheelInstance erasedInstance) {
        {
            var coords = GetAxlePortSetCoordinates(erasedInstance.GetMyGridInfo()).GetEnumerator();
            coords.MoveNext();
            for(int i = 0; i < erasedInstance.axleConnector.connectors.Length; i++) {
                var connector = erasedInstance.axleConnector.connectors[i];
                TryAddAxlePort(connector, 0, connector.AxlePortLength, coords.Current);
                connector.DisconnectFromAxlePorts();
                coords.MoveNext();
            }
        }
        base.OnDeconstruct(ref erasedInstance);
    }

    public override void RotateBy(ref WaterWheelInstance inst, int amount) {
        var axleConnDef = inst.axleConnector._axleNetworkDefinition;
        var min = axleConnDef.PortLengthMin;
        var max = axleConnDef.PortLengthMax;
        var totalNumInternalConnectorPorts = PreviewMachine.Instance.axleNetworkManager.GetAxlePortInternalDirty(inst.GetMyGridInfo()).totalNumInternalConnectorPorts;
        base.RotateBy(ref inst, amount);
        if(totalNumInternalConnectorPorts > 0) {
            var coords = GetAxlePortSetCoordinates(inst.GetMyGridInfo()).GetEnumerator();
            coords.MoveNext();
            for(int i = 0; i < inst.axleConnector.connectors.Length; i++) {
                var connector = inst.axleConnector.connectors[i];
                var rotatedPortIndex = PreviewMachine.Instance.axleNetworkManager.HasNeighbor(connector, coords.Current,
                    min, max, out var length)
                    ? PreviewMachine.Instance.axleNetworkManager.GetNeighborPortIndex(connector, coords.Current) : -1;
                if(rotatedPortIndex != -1) {
                    connector.DisconnectFromAxlePortsExternal(PreviewMachine.Instance.axleNetworkManager, true, true);
                    connector.ConnectToAxlePortAtIndex(PreviewMachine.Instance.axleNetworkManager, rotatedPortIndex, length, coords.Current);
                }
                coords.MoveNext();
            }
        } else {
            var coords = GetAxlePortSetCoordinates(inst.GetMyGridInfo()).GetEnumerator();
            coords.MoveNext();
            foreach(var connector in inst.axleConnector.connectors) {
                connector.DisconnectFromAxlePortsExternal(PreviewMachine.Instance.axleNetworkManager);
                connector.ConnectToAxlePortAtIndex(PreviewMachine.Instance.axleNetworkManager,
                    PreviewMachine.Instance.axleNetworkManager.GetNeighborPortIndex(connector, coords.Current),
                    1, coords.Current);
                coords.MoveNext();
            }
        }
    }

    public override void CacheUpdateDelegates() {

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void UpdateStreamedVisuals(ref WaterWheelInstance inst, ref StreamedMachineData<WaterWheelInstance, WaterWheelDefinition> streamedData, float dt) {
        
    }

    #endregion
    #region StreamStateInitialization
    public override void OnStreamIn(ref StreamedMachineData<WaterWheelInstance, WaterWheelDefinition> streamedData, ref WaterWheelInstance inst) {
        UpdateTransforms(ref inst, ref streamedData);
    }
    #endregion
    #region QualityLevelHandling
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void UpdateTransforms(ref WaterWheelInstance inst, ref StreamedMachineData<WaterWheelInstance, WaterWheelDefinition> streamedData) {
        var gridInfo = inst.GetMyGridInfo();
        var targetTransform = streamedData.tr;
        targetTransform.position = inst.GetRealWorldCenter(gridInfo);
        var stepRotate90 = gridInfo._StepRotate90;

        int degrees = ((int)stepRotate90) * -90;
        targetTransform.rotation = Quaternion.AngleAxis(degrees, Vector3.up);
    }
    #endregion
    #region Hologram
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void SyncHologramTransformForWaterWheel(StreamedHologramData holo, ref GridInfo grid) {
        holo.hologramInst.myDef.SyncHologram(holo.hologram, ref grid);
    }
    #endregion

    #region AxlePort
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsAlignedWithAxlePort(ref GridInfo MyGridInfo, BuilderInfo BuildInfoType, out int portIndex, out int length)
    {
        var adjacents = BuildInfoType.builderUi.GetTargetedMachines();
        ref var myDef = ref MyGridInfo.GetMyDefinition<WaterWheelDefinition>();
        foreach(var portCoord in myDef.GetAxlePortOffsets(MyGridInfo.coords_debug22)) {
            foreach(var targetMachine in adjacents) {
                if(PreviewMachine.Instance.axleNetworkManager.AxleNetworkBuilder_WouldConnect(myDef, MyGridInfo, targetMachine.gridInfo, VectorUtils.FORWARD, VectorUtils.BACKWARD, 0, 1, out portIndex, out length)) {
                    return true;
                }
            }
        }
        portIndex = -1;
        length = 0;
        return false;
    }
    #endregion
}
