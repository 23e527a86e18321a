using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

[System.Serializable]
public class StructureMachineList : MachineInstanceList<StructureInstance, StructureDefinition>
{
    public bool[] networkStates;

    public override void Init(StructureDefinition machineDef) {
        base.Init(machineDef);
        var machineDefStructMesh = machineDef.structMesh;
        if (machineDefStructMesh != null) {
            var colliderMasks = machineDefStructMesh.variationColliderMasks;
            var maskLen = colliderMasks.Length;
            networkStates = new bool[maskLen];
            for (int i = 0; i < maskLen; i++) {
                ref var cm = ref colliderMasks[i];
                networkStates[i] = cm.networked;
            }
        }
        else {
            networkStates = Array.Empty<bool>();
        }
    }

    public unsafe void ComputeVariationColliderMasks(BuilderInfo machineDef)
    {
        var refInst = machineDef.entries[0].CreateInstanceIfNotSpecific(machineDef.entries[0].identifier.i);
        var structMeshDef = ((StructureDefinition) refInst.baseData->myDefOrNull(this.sharedInfo)).structMesh;
        int colliderMaskLenWasNegOne = 0;
        if (GridHelpers.GetGenericPrefabInfo(refInst, in structMeshDef, out var genericInfo))
        {
            if (genericInfo.visualsMasks == null)
            {
                return;
            }
            var partScene = genericInfo.objRef.scene;
            var defMasks = machineDef.GetGenericPrefabMask(in partScene);
            var defMasksLen = defMasks != null ? defMasks.Length : -1;
            colliderMaskLenWasNegOne = defMasksLen;
            var colliderMasksLen = genericInfo.visualsMasks.packages.Count;
            var arr = new ProceduralRBALVisuals.VisualPkg[colliderMasksLen];
            for (int i = 0; i < colliderMasksLen; ++i)
            {
                var curPkg = genericInfo.visualsMasks.packages[i];
                if (!machineDef.shouldPlaceUnderground && curPkg.isUnderGround)
                {
                    arr[i] = null;
                    continue;
                }
                arr[i] = new ProceduralRBALVisuals.VisualPkg(in partScene, curPkg);
                
                if (defMasks != null && defMasksLen > i)
                {
                    arr[i].originalRetainerIndex = defMasks[i].originalRetainerIndex;
                }
                else
                {
                    arr[i].originalRetainerIndex = -1;
                }
            }
            genericInfo.Destroy();

            if (this.sharedInfo is StructureDefinition def)
            {
                def.structMesh.variationColliderMasks = arr;
            }
        }

        if (colliderMaskLenWasNegOne < 0)
        {
            MachineManager.instance._structureMachineList.sharedInfo.shouldUseColliderMasks = false;
        }
    }

    public unsafe void ComputeVariationLightMasks(BuilderInfo machineDef)
    {
        var refInst = machineDef.entries[0].CreateInstanceIfNotSpecific(machineDef.entries[0].identifier.i);
        var structMeshDef = ((StructureDefinition) refInst.baseData->myDefOrNull(this.sharedInfo)).structMesh;
        if (GridHelpers.GetGenericPrefabInfo(refInst, in structMeshDef, out var genericInfo))
        {
            if (genericInfo.lightsPrefab == null)
            {
                return;
            }
            var lightMasksLen = genericInfo.lightsPrefab.lights.Length;
            var arr = new ProceduralRBALVisuals.VisualPkg[lightMasksLen];
            int myMin = 0;
            var partScene = genericInfo.objRef.scene;
            for (int i = 0; i < lightMasksLen; ++i)
            {
                var curPkg = genericInfo.lightsPrefab.lights[i];
                if (curPkg.isPointData)
                {
                    myMin++;
                    continue;
                }
                arr[i] = new ProceduralRBALVisuals.VisualPkg(in partScene, curPkg);
            }

            if (arr.Length != 0 && myMin > 0)
            {
                var newArr = new ProceduralRBALVisuals.VisualPkg[arr.Length - myMin];
                Array.Copy(arr, myMin, newArr, 0, newArr.Length);
                arr = newArr;
            }
            
            if (this.sharedInfo is StructureDefinition def)
            {
                def.structMesh.variationLightMasks = arr;
            }
        }
        genericInfo.Destroy();
    }

    public override void RunVisualUpdates(GPUI_Manager.MachineGpuiUpdateType updateMode, GPUI_Manager.MachineGpuiUpdateType clearMode, float dt)
    {
        base.RunVisualUpdates(updateMode, clearMode, dt);
        var machineDef = MachineManager.instance.GetDefinition(MachineTypeEnum.Structure);
        chunkStreamData.IterateElementsMT(machineDef, machineDef.anyObjectUpdates[(int) updateMode], dt);
    }

    public override void UpdateAll(bool shouldElapseTime, bool isRefresh)
    {
        base.UpdateAll(shouldElapseTime, isRefresh);
        for (int i = 0; i < activeInstances.Count; ++i)
        {
            ref var curInst = ref activeInstances.GetElementAtIndex(i);
            
            if (isRefresh)
            {
                var curVisDataIndex = i;
                ref var visData = ref chunkStreamData[curVisDataIndex];
                visData.UpdateStreamedProxyMatrix(ref curInst);
                curInst.FindAndSetAnim(ref visData);
            }
        }
    }

    public override void CopyTo(MachineInstanceList<StructureInstance, StructureDefinition> newList, bool keepVisualsData)
    {
        if (keepVisualsData)
        {
            base.CopyTo(newList, true);
            return;
        }

        base.CopyTo(newList, false);

        var curSMList = newList as StructureMachineList;
        curSMList.networkStates = this.networkStates;
    }

    public override void SetGpuiUpdateFunction()
    {
        base.SetGpuiUpdateFunction();
        
        overrideUpdateVisuals = (int) GPUI_Manager.MachineGpuiUpdateType.Active;
        overrideUpdateRemainderVisuals = _stepClosestTryClearInactive;
    }

    public override void UpdateMachineColliderChanges()
    {
        base.UpdateMachineColliderChanges();
        
        var machineDef = sharedInfo as MachineDefinition<StructureInstance, StructureDefinition>;
        for (int i = 0; i < networkStates.Length; ++i)
        {
            if (machineDef.structMesh.GetOrFindColliderForIndex(gpui, i, out var state))
            {
                networkStates[i] = state.isEnabled;
                state.isEnabled = networkStates[i];
            }
        }
    }

    public void
        UpdateColliderVisuals(ref StructureInstance curInst, ref StreamedMachineData<StructureInstance, StructureDefinition> visData, GPUI_Manager gpuiMan, float dt, GPUI_Manager.MachineGpuiUpdateType updateMode)
    {
        var curTick = gpuiMan.tick;
        PerformBaseVisualUpdatesForInstance(ref curInst);
        var allColliderStates = curInst.commonInfo.cachedVisuals._cachedColliderStates;
        for (int i = 0; i < allColliderStates.Length; ++i)
        {
            if (GPUI_Manager.items[curTick].Contains((UInt16) gpuiMan.mapObjsToItemStartIndex[i]))
            {
                ref var colliderStatesCurIndex = ref allColliderStates[i];
                if (colliderStatesCurIndex.updateInfo.bSetMask)
                {
                    ref var cachedColliderStates = ref curInst.commonInfo.cachedVisuals._cachedColliderStates;
                    ref var cachedState = ref cachedColliderStates[i];
                    ref var curState = ref colliderStatesCurIndex;
                    cachedState.isEnabled = curState.isEnabled;
                    if (!cachedState.isEnabled)
                    {
                        gpuiMan.EnableColliderAtIndex(i, cachedState.isEnabled);
                    }
                    else
                    {
                        if (curState.hasOverride != cachedState.hasOverride || curState.overrideDistance != cachedState.overrideDistance)
                        {
                            gpuiMan.ChangeColliderOverride(i, curState.hasOverride, curState.overrideDistance);
                        }
                    }

                    cachedState.hasOverride = curState.hasOverride;
                    cachedState.overrideDistance = curState.overrideDistance;
                }
            }
        }
    }
}
