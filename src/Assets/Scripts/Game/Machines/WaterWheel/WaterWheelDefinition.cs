/*
 * Defines the water wheel machine and its two axle ports, one cell past each side of the footprint
 * along the wheel's rotated right axis. The port cells from GetAxlePortSetCoordinates are the
 * common basis for the availability checks, the local offsets and the linking steps in OnBuild,
 * OnDeconstruct and RotateBy, all of which go through the preview machine's axle network manager.
 * The builder reads these settings for marker counts, reach and water snapping, and the instance
 * turns torqueProduction into its power supply. Visuals are placed from the grid footprint when
 * the machine streams in.
 */
using UnityEngine;
using NaughtyAttributes;
using System;

public class WaterWheelDefinition : MachineDefinition<WaterWheelInstance, WaterWheelDefinition>, IDefinitionWithAxlePorts {

    #region Settings

    [Header("Axle Port Settings")]
    [Min(1)]
    public int maxAxleExtensionAmount;
    /// <summary>
    /// Besides setting the instance's power supply (torque times efficiency times 5, so 4 gives
    /// 20), its sign sets which way the builder's axle markers face, with zero treated as positive.
    /// </summary>
    public int torqueProduction;
    /// <summary>
    /// Size of the marker array the builder asks the special cube pool for when it previews an axle
    /// run.
    /// </summary>
    public int numSpecialMarkersRequired;
    /// <summary>
    /// When snapToWater is set and no port snap happens, the builder lowers the placement so it
    /// sits distanceBelowWater below the nearest water hit.
    /// </summary>
    public bool snapToWater;
    public float distanceBelowWater;
    #endregion
    #region IDefinitionWithAxlePorts
    public IDefinitionWithAxlePorts AxleNetworkDefinition {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => this;
    }
    public int PortLengthMin {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => 1;
    }
    public int PortLengthMax {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => maxAxleExtensionAmount;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int GetTorqueProduction() { return torqueProduction; }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int GetNumAvailablePorts() { return 2; }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public System.Collections.Generic.IEnumerable<Vector3Int> GetAxlePortSetCoordinates(GridInfo gridInfo) {
        var axis = VectorUtils.V3ToV3Int(VectorUtils.AngleTimesQuaternion(gridInfo.rotationIndex) * Vector3.right);
        // Integer division drops the remainder, so for an odd extent the center sits on the
        // gridMin side of the middle.
        var center = (gridInfo.gridMin + gridInfo.gridMax) / 2;
        var reach = axis * ((gridInfo.gridMax - gridInfo.gridMin) / 2 + Vector3Int.one);
        yield return center - reach;
        yield return center + reach;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool IsPortAvailable(int portIndex, GridInfo gridInfo) {
        int i = 0;
        foreach(var coord in GetAxlePortSetCoordinates(gridInfo)) {
            if(i++ == portIndex) {
                return !PreviewMachine.Instance.axleNetworkManager.ports.TryGetValue(coord, out var connectors) || connectors.Count < 2;
            }
        }
        return false;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Vector3 GetAxlePortLocalPosition(int portIndex, GridInfo gridInfo) {
        int i = 0;
        foreach(var coord in GetAxlePortSetCoordinates(gridInfo)) {
            if(i++ == portIndex) {
                return (Vector3)coord - gridInfo.worldGridPosition;
            }
        }
        return Vector3.zero;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool TryAddAxlePort(AxleConnector.Connector connector, int portIndex, int length, Vector3Int coord) {
        var neighbor = PreviewMachine.Instance.axleNetworkManager.FindNeighbor(connector, coord, PortLengthMin, Mathf.Max(length, PortLengthMin), out _);
        if(neighbor == null) {
            return false;
        }
        neighbor.connectedPortIndex = portIndex;
        return true;
    }
    #endregion
    #region MachineDefinition Base
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public override MachineTypeEnum GetInstanceType() { return MachineTypeEnum.WaterWheel; }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public override void InitInstance(ref WaterWheelInstance newInstance) { newInstance.myDef = this; }

    public override void OnBuild(MachineInstanceRef<WaterWheelInstance> instRef, in SaveState.BuildableSaveData saveData) {
        // The connector is built and registered with the axle network before base.OnBuild; the
        // neighbor's port index is used only when HasNeighbor finds one, otherwise 0, while length
        // is passed on as HasNeighbor wrote it.
        ref var inst = ref instRef.Get();
        inst.axleConnector = new AxleConnector(inst.myDef.AxleNetworkDefinition);
        {
            var gridInfo = inst.GetMyGridInfo();
            PreviewMachine.Instance.axleNetworkManager.InitializeAxleChild<WaterWheelDefinition>(ref inst.axleConnector, gridInfo, PreviewMachine.Instance.axleNetworkManager.HasNeighbor(gridInfo, BuilderInfo.Type.MachineInstance, BuilderInfo.Type.MachineInstance, out int portIndex, out int length) ? portIndex : 0, length);
        }
        base.OnBuild(instRef, saveData);
    }

    public override void OnDeconstruct(ref WaterWheelInstance erasedInstance) {
        {
            // The first MoveNext puts the enumerator on port 0, so connector i pairs with port
            // cell i; each connector hands its cell to the neighbor as port 0 at its own length
            // before it disconnects, and base.OnDeconstruct runs only after all axle links are
            // released.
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
        // Read before base.RotateBy, so the count reflects the grid info from before the turn,
        // while the port cells below come from the rotated footprint.
        var totalNumInternalConnectorPorts = PreviewMachine.Instance.axleNetworkManager.GetAxlePortInternalDirty(inst.GetMyGridInfo()).totalNumInternalConnectorPorts;
        base.RotateBy(ref inst, amount);
        // With internal ports, a connector is re-linked only if a neighbor lies within min to max
        // of its new cell, using the length found; a connector with no such neighbor keeps its
        // links.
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
            // Without internal ports every connector is disconnected and reconnected at its new
            // cell with length 1, at whatever port index the manager reports for that cell.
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
        // Streaming in only places the visuals from the instance's grid info.
        UpdateTransforms(ref inst, ref streamedData);
    }
    #endregion
    #region QualityLevelHandling
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void UpdateTransforms(ref WaterWheelInstance inst, ref StreamedMachineData<WaterWheelInstance, WaterWheelDefinition> streamedData) {
        var gridInfo = inst.GetMyGridInfo();
        var targetTransform = streamedData.machineVisuals.transform;
        // Uses the instance's center, gridMin in Unity space plus half the size, while the
        // hologram sync below uses the gridMin corner.
        targetTransform.position = inst.GetRealWorldCenter(gridInfo);
        var stepRotate90 = gridInfo.rotationIndex;

        // Each rotation step turns the model 90 degrees in the negative direction about the up
        // axis, so rotationIndex 1 gives -90 and 3 gives -270 degrees.
        int degrees = ((int)stepRotate90) * -90;
        targetTransform.rotation = Quaternion.AngleAxis(degrees, Vector3.up);
    }
    #endregion
    #region Hologram
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void SyncHologramTransformForWaterWheel(StreamedHologramData holo, ref GridInfo grid) {
        holo.SetTransform(WorldGrid.inst.WorldGridPosToUnityWorldPos(grid.gridMin), VectorUtils.AngleTimesQuaternion(grid.rotationIndex));
    }
    #endregion

    #region AxlePort
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool IsAlignedWithAxlePort(ref GridInfo MyGridInfo, BuilderInfo BuildInfoType, out int portIndex, out int length)
    {
        // A build info that is not a WaterWheelDefinition makes this cast throw
        // InvalidCastException.
        var myDef = (WaterWheelDefinition)BuildInfoType;
        // The first connector of a new AxleConnector built from this definition serves as the
        // probe for the neighbor queries below.
        var probe = new AxleConnector(myDef).connectors[0];
        foreach(var portCoord in myDef.GetAxlePortSetCoordinates(MyGridInfo)) {
            // Ports are tried in order 0 then 1 with a search range of 0 to 1, and the first hit
            // returns that neighbor's port index.
            if(PreviewMachine.Instance.axleNetworkManager.HasNeighbor(probe, portCoord, 0, 1, out length)) {
                portIndex = PreviewMachine.Instance.axleNetworkManager.GetNeighborPortIndex(probe, portCoord);
                return true;
            }
        }
        // On a miss the outs are set to -1 and 0, so callers don't read the length written by the
        // last probe.
        portIndex = -1;
        length = 0;
        return false;
    }
    #endregion
}
