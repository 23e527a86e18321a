/*
 * Instance list for structures that adds one network flag per variation collider mask and an array
 * of streamed visual data per instance. Init copies each mask's networked flag. The two Compute
 * methods rebuild the definition's collider and light mask packages from the prefab info of the
 * last instance. UpdateAll grows the streamed data array and rebinds it on refresh, and
 * RunVisualUpdates passes each live instance and its streamed data to UpdateColliderVisuals, which
 * SetGpuiUpdateFunction installs as the callback.
 */
using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class StructureMachineList : MachineInstanceList<StructureInstance, StructureDefinition>
{
    /// <summary>
    /// One flag per variation collider mask, in the same order as
    /// structMesh.variationColliderMasks.
    /// </summary>
    public bool[] networkStates;
    /// <summary>
    /// Indexed like myInstances; it starts with 16 slots, UpdateAll grows it, and nothing shrinks
    /// it.
    /// </summary>
    public StreamedMachineData<StructureInstance, StructureDefinition>[] chunkStreamData = new StreamedMachineData<StructureInstance, StructureDefinition>[16];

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
            // Without a struct mesh the array is empty, so UpdateMachineColliderChanges loops zero
            // times.
            networkStates = Array.Empty<bool>();
        }
    }

    /// <summary>
    /// Builds one package per visuals mask of the last instance's prefab. Underground packages stay
    /// null unless the definition sinks into terrain. Each package keeps the originalRetainerIndex
    /// at the same position in machineDef's existing masks, or -1 past their end: with 4 packages
    /// and 2 existing masks, indices 2 and 3 get -1. The prefab info is then destroyed and the
    /// array stored on this list's definition.
    /// </summary>
    public unsafe void ComputeVariationColliderMasks(BuilderInfo machineDef)
    {
        var refInst = LastRef();
        var structMeshDef = ((StructureDefinition) refInst.builderInfo).structMesh;
        int colliderMaskLenWasNegOne = 0;
        if (GridHelpers.GetGenericPrefabInfo(refInst, in structMeshDef, out var genericInfo))
        {
            if (genericInfo.visualsMasks == null)
            {
                return;
            }
            var partScene = SceneManager.GetActiveScene();
            var defMasks = (machineDef as StructureDefinition)?.structMesh?.variationColliderMasks;
            // -1 stands for machineDef having no existing mask array.
            var defMasksLen = defMasks != null ? defMasks.Length : -1;
            colliderMaskLenWasNegOne = defMasksLen;
            var colliderMasksLen = genericInfo.visualsMasks.packages.Count;
            var arr = new ProceduralRBALVisuals.VisualPkg[colliderMasksLen];
            for (int i = 0; i < colliderMasksLen; ++i)
            {
                var curPkg = genericInfo.visualsMasks.packages[i];
                if (!machineDef.sinkInTerrain && curPkg.isUnderGround)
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

            if (this.myDef is StructureDefinition def)
            {
                def.structMesh.variationColliderMasks = arr;
            }
        }

        // Collider masks are switched off only when the prefab info loaded and machineDef had no
        // mask array. A failed lookup leaves the counter at 0, and a null visualsMasks returns
        // before this point.
        if (colliderMaskLenWasNegOne < 0)
        {
            this.myDef.shouldUseColliderMasks = false;
        }
    }

    /// <summary>
    /// Builds light mask packages from the prefab's lights, skipping point-data lights and packing
    /// the rest to the front in order. The array is then cut to that count: 5 lights with 2
    /// point-data leave 3, and all point-data leaves an empty array. The result is stored on this
    /// list's definition.
    /// </summary>
    public unsafe void ComputeVariationLightMasks(BuilderInfo machineDef)
    {
        var refInst = LastRef();
        var structMeshDef = ((StructureDefinition) refInst.builderInfo).structMesh;
        if (GridHelpers.GetGenericPrefabInfo(refInst, in structMeshDef, out var genericInfo))
        {
            if (genericInfo.lightsPrefab == null)
            {
                return;
            }
            var lightMasksLen = genericInfo.lightsPrefab.lights.Length;
            var arr = new ProceduralRBALVisuals.VisualPkg[lightMasksLen];
            int myMin = 0;
            var partScene = SceneManager.GetActiveScene();
            for (int i = 0; i < lightMasksLen; ++i)
            {
                var curPkg = genericInfo.lightsPrefab.lights[i];
                if (curPkg.isPointData)
                {
                    myMin++;
                    continue;
                }
                // i - myMin is the number of non-point lights seen so far, which keeps the array
                // free of gaps.
                arr[i - myMin] = new ProceduralRBALVisuals.VisualPkg(in partScene, curPkg);
            }

            if (arr.Length != 0 && myMin > 0)
            {
                var newArr = new ProceduralRBALVisuals.VisualPkg[arr.Length - myMin];
                Array.Copy(arr, 0, newArr, 0, newArr.Length);
                arr = newArr;
            }
            
            if (this.myDef is StructureDefinition def)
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
        // Runs only while a definition and a callback exist. It stops at the shorter of curCount
        // and chunkStreamData, and skips slots whose instance id is 0.
        for (int i = 0; machineDef != null && onGPUIUpdate != null && i < curCount && i < chunkStreamData.Length; ++i) if (instanceIds[i] != 0) onGPUIUpdate(ref myInstances[i], ref chunkStreamData[i], GPUI_Manager.instance, dt, updateMode);
    }

    public override void UpdateAll(bool shouldElapseTime, bool isRefresh)
    {
        base.UpdateAll(shouldElapseTime, isRefresh);
        // Grown after the base update so every instance index has a streamed data slot;
        // Array.Resize keeps the existing entries.
        if (chunkStreamData.Length < myInstances.Length)
            Array.Resize(ref chunkStreamData, myInstances.Length);
        for (int i = 0; i < curCount; ++i)
        {
            ref var curInst = ref myInstances[i];
            
            // Only a refresh rebinds each slot to its instance and resets its animation state.
            if (isRefresh)
            {
                var curVisDataIndex = i;
                ref var visData = ref chunkStreamData[curVisDataIndex];
                visData.myInstRef = new MachineInstanceRef<StructureInstance>(curInst);
                curInst.FindAndSetAnim(ref visData);
            }
        }
    }

    /// <summary>
    /// When visuals data is kept, only the base copy runs. Otherwise the new list also gets this
    /// list's network flag array, the same array object and not a copy.
    /// </summary>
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
        
        // Replaces whatever callback the base set.
        onGPUIUpdate = UpdateColliderVisuals;
    }

    public override void UpdateMachineColliderChanges()
    {
        base.UpdateMachineColliderChanges();
        
        var machineDef = myDef;
        // Each flag takes the current enabled state of the matching collider, for every index the
        // struct mesh can find.
        for (int i = 0; i < networkStates.Length; ++i)
        {
            if (machineDef.structMesh != null && machineDef.structMesh.GetOrFindColliderForIndex(GPUI_Manager.instance, i, out var state))
            {
                networkStates[i] = state.isEnabled;
                state.isEnabled = networkStates[i];
            }
        }
    }

    /// <summary>
    /// Updates the instance's transforms, then walks the definition's variation collider masks. For
    /// each index GPUI lets it mark for the current tick and whose updateInfo.bSetMask is set, a
    /// disabled collider is disabled in GPUI. An enabled one sends its override only when
    /// hasOverride differs from GPUI already holding an entry, or the distance differs: a stored 30
    /// against a sent 30 sends nothing, while 40 calls ChangeColliderOverride.
    /// </summary>
    public void
        UpdateColliderVisuals(ref StructureInstance curInst, ref StreamedMachineData<StructureInstance, StructureDefinition> visData, GPUI_Manager gpuiMan, float dt, GPUI_Manager.MachineGpuiUpdateType updateMode)
    {
        var curTick = MachineManager.instance.curTick;
        MachineDefinition<StructureInstance, StructureDefinition>.BaseUpdateTransforms(ref curInst, ref visData);
        var allColliderStates = myDef.structMesh != null ? myDef.structMesh.variationColliderMasks : Array.Empty<ProceduralRBALVisuals.VisualPkg>();
        for (int i = 0; i < allColliderStates.Length; ++i)
        {
            if (gpuiMan != null && gpuiMan.TryMarkColliderItemForTick(curTick, (UInt16) i))
            {
                ref var colliderStatesCurIndex = ref allColliderStates[i];
                if (colliderStatesCurIndex != null && colliderStatesCurIndex.updateInfo.bSetMask)
                {
                    ref var cachedColliderStates = ref allColliderStates;
                    ref var cachedState = ref cachedColliderStates[i];
                    ref var curState = ref colliderStatesCurIndex;
                    cachedState.isEnabled = curState.isEnabled;
                    if (!cachedState.isEnabled)
                    {
                        gpuiMan.EnableColliderAtIndex(i, cachedState.isEnabled);
                    }
                    else
                    {
                        if (curState.hasOverride != gpuiMan.colliderOverrideByIndex.TryGetValue(i, out var sentDistance) || curState.overrideDistance != sentDistance)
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

    /// <summary>
    /// Only sets the damaged flag; StructureDefinition calls this while loading a save entry marked
    /// damaged.
    /// </summary>
    public void TemporarilyDisableAsBuildability(GenericMachineInstanceRef instRef)
    {
        ref var commonInfo = ref GetCommonInfo(instRef.index);
        commonInfo.isDamaged = true;
    }
}
