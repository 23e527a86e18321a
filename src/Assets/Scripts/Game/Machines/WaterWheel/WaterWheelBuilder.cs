using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

public class WaterWheelBuilder : MachineInstanceDefaultBuilder {
    public Vector3 lastAimTarget = new Vector3(0,0,0);
    public ProceduralBuilder.AutoOrientationDirection prevAutoOrientation = ProceduralBuilder.AutoOrientationDirection.Forward;
    public bool prevHadAutoOrienation = false;
    public readonly HashSet<GenericMachineInstanceRef> _nearbyMachinesSet = new HashSet<GenericMachineInstanceRef>();
    public List<AxlePortConnection> _nearbyPortsList = new List<AxlePortConnection>();
    public Dictionary<Vector3Int, AxlePortConnection> _nearbyPortsLookup = new Dictionary<Vector3Int, AxlePortConnection>();
    public bool hasAutoOrientationOnCurrent;
    public ProceduralBuilder.AutoOrientationDirection currentAutoOrientation;

    public WaterWheelDefinition myDef {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => (WaterWheelDefinition)curBuilderInfo;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnUpdate() {
        this.prevAutoOrientation = currentAutoOrientation;
        var prevHadAutoOrienation = this.prevHadAutoOrienation;
        this.prevHadAutoOrienation = hasAutoOrientationOnCurrent;
        if(!prevHadAutoOrienation || !this.hasAutoOrientationOnCurrent) {
            // do nothing.
        } else {
            var query = WorldGrid.inst.GetMachineInstanceRefAt(Vector3Int.FloorToInt(lastAimTarget));
            if(!query.IsValid()) {
                this.hasAutoOrientationOnCurrent = false;
                this.currentAutoOrientation = this.prevAutoOrientation;
                UpdateBasedOnScroll(OffsetForRotation(-curGridPlacement.rotationIndex));
            }
        }
    }

    public override bool useAutoOrientationCoords {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get {
            #if UNITY_EDITOR
            if(!hasAutoOrientationOnCurrent) {
                return false;
            }
            #endif
            var query = WorldGrid.inst.GetMachineInstanceRefAt(Vector3Int.FloorToInt(lastAimTarget));
            if(!query.IsValid()) {
                return false;
            }
            var machine = query;
            if(machine.typeIndex == MachineTypeEnum.WaterWheel) {
                return false;
            }
            return true;
        }
    }
    public override bool useSpecialCoords {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get {
            var proceduralIndex = currentVariationIndex;
            #if UNITY_EDITOR
            if(!hasAutoOrientationOnCurrent) {
                return false;
            }
            if(proceduralIndex != 1) {
                return false;
            }
            #endif
            var query = WorldGrid.inst.GetMachineInstanceRefAt(Vector3Int.FloorToInt(lastAimTarget));
            if(!query.IsValid()) {
                return false;
            }
            var machine = query;
            if(machine.typeIndex != MachineTypeEnum.WaterWheel) {
                return false;
            }
            return true;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void UpdateAllSpecialCoords(
        BuilderUI builderUi, ref BuilderUI.CubeMarkerPool specialCubePool,
        Vector3Int gridObjPos, Vector3Int objDimensions, HashSet<Vector3Int> invalidCoords)
    {
        lastAimTarget = curGridPlacement.worldGridPosition;
        var query = WorldGrid.inst.GetMachineInstanceRefAt(Vector3Int.FloorToInt(lastAimTarget));
        if(!query.IsValid()) {
            return;
        }
        var machine = query;
        if(machine.typeIndex != MachineTypeEnum.WaterWheel) {
            return;
        }
        var machinePos = query.GetGridInfo().worldGridPosition;
        var nearbyMachines = WorldGrid.inst.GetSurroundingMachinesByDefType(WorldGrid.inst.FindClosestSpaceAtPos(gridObjPos), myDef, myDef.maxAxleExtensionAmount);

        // Find out if they have an empty AxlePort
        _nearbyPortsList.Clear();
        foreach (var m in nearbyMachines)
        {
            ref var cmachine = ref m.GetGridInfo();
            var definitionAsAxlePort = m.builderInfo as IDefinitionWithAxlePorts;
            if (definitionAsAxlePort != null)
            {
                int ogNumAvailablePorts = definitionAsAxlePort.GetNumAvailablePorts();
                for (int i = 0; i < ogNumAvailablePorts; i++){
                    if (definitionAsAxlePort.IsPortAvailable(i, cmachine)){
                        _nearbyPortsList.Add(
                            new AxlePortConnection 
                            { 
                                portIndex = i, 
                                connectionPosition = cmachine.worldGridPosition + definitionAsAxlePort.GetAxlePortLocalPosition(i, cmachine)
                            }
                        );
                    }
                }
            }
        }
        int numRequiredMarkers = Mathf.CeilToInt(Vector3.Distance(curGridPlacement.worldGridPosition, machinePos));
        // Create local array with a contiguous memory for cache coherency
        int writeCount = 0;
        var allMarkers = specialCubePool.GetArrayOf_Local_Rotated(
            myDef.numSpecialMarkersRequired,
            numRequiredMarkers, out writeCount);
        Vector3 modelSize = myDef.dimensions;
        var start = myDef.GetAxlePortLocalPosition(0, curGridPlacement)+curGridPlacement.worldGridPosition;
        foreach(var port in _nearbyPortsList) {
            var end = port.connectionPosition;
            var fwd = Vector3.Normalize(end-start);
            int currNumRequiredMarkers = Mathf.CeilToInt(Vector3.Distance(start, end));
            var diff = currNumRequiredMarkers - numRequiredMarkers;
            if(diff > 0) {
                for(int i = 0; i < diff; i++) {
                    builderUi.GetNewSpecialMarker(ref specialCubePool);
                }
                writeCount += diff;
            }
            int isign = Math.Sign(myDef.torqueProduction);
            if(isign == 0) {
                isign = 1;
            }
            for(int j = 0; j < currNumRequiredMarkers; j++)
            {
                var l = allMarkers[j];
                var x = Vector3.MoveTowards(start, end, (float)j * modelSize.z * 0.99f);
                var oldPos = l.transform.localPosition;
                var newPos = new Vector3Int((int)x.x, gridObjPos.y + (int)(modelSize.y * 0.5f), (int)x.z);
                bool isValidForPlacement = !CheckSingleCoordInvalid(VoxelManager.instance, newPos, objDimensions);
                var newQuat = Quaternion.LookRotation(fwd * isign, Vector3.up);
                invalidCoords.Remove(Vector3Int.FloorToInt(oldPos));
                if (!isValidForPlacement) {
                    invalidCoords.Add(newPos);
                }
                l.transform.localPosition = newPos;
                l.transform.localRotation = newQuat;
            }
            start = end;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void AlignPlacementToWater(ref Vector3 placement)
    {
        GenericMachineInstanceRef machineInstanceRef = default;
        var gridInfo = new GridInfo(Vector3Int.FloorToInt(placement));
        if(!AlignPosition(ref placement, ref gridInfo, ref machineInstanceRef, false) && myDef.snapToWater)
        {
            RaycastHit raycastHit;
            if(myDef.snapToWater && WaterWheelDefinition.IsAlignedWithAxlePort(ref gridInfo, myDef, out _, out _) && MachineAlignmentUtils.GetClosestWater(new Vector3(placement.x, -myDef.distanceBelowWater, placement.z), 5, 1000f, LayerMask.GetMask("Water"), out raycastHit))
            {
                placement.y = raycastHit.point.y - myDef.distanceBelowWater;
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool TryAlignAxlePort(ref Vector3 placementPosition)
    {
        var gridInfo = new GridInfo(Vector3Int.FloorToInt(placementPosition));
        GenericMachineInstanceRef targetMachine = default;
        return AlignPosition(ref placementPosition, ref gridInfo, ref targetMachine);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool AlignPosition(ref Vector3 placementPosition, ref GridInfo gridInfo, ref GenericMachineInstanceRef targetMachine, bool closestPort = true)
    {
        if(_nearbyPortsList.Count == 0) {
            return false;
        }
        var port = GetAxlePort(ref gridInfo, placementPosition, closestPort);
        if(port.portIndex < 0) {
            return false;
        }
        placementPosition = port.connectionPosition - myDef.GetAxlePortLocalPosition(0, curGridPlacement);
        gridInfo = new GridInfo(Vector3Int.FloorToInt(placementPosition));
        return true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public AxlePortConnection GetAxlePort(ref GridInfo targetGridInfo, Vector3 targetPosition, bool closestPort = true)
    {
        var result = new AxlePortConnection { portIndex = -1, connectionPosition = targetPosition };
        if(!closestPort) {
            return _nearbyPortsList.Count > 0 ? _nearbyPortsList[0] : result;
        }
        float bestDistance = float.PositiveInfinity;
        foreach(var port in _nearbyPortsList) {
            float distance = Vector3.Distance(port.connectionPosition, targetPosition);
            if(distance < bestDistance) {
                bestDistance = distance;
                result = port;
            }
        }
        return result;
    }
}
