/*
 * Defines the transit cable machine type: its registration, a machine list that also frees track
 * meshes, and its lifecycle hooks. Streaming in and building resolve the cable's front and back
 * neighbor links from stored connection ids, spans and nearby cables. Building also rebuilds the
 * preview areas and lets the depots at both ends react. Deconstruction unloads every batch on the
 * cable into its output and unlinks its neighbors. Saving fills a shared TransitCableSaveData
 * through TryBuildAndOverwriteFromInstance.
 */
using System.Collections.Generic;
using FluffyUnderware.Curvy.Generator.Modules;
using GPUInstancer;
using UnityEngine;

public class TransitCableDefinition : MachineDefinition<TransitCableInstance, TransitCableDefinition> {
    public RenderVisualsController.VisualsDefinition railVisualsDefinition;
    /// <summary>
    /// One helper per definition; its saveInstance is reused and overwritten on every save.
    /// </summary>
    public TransitCableSaveDataHelper saveHelper = new TransitCableSaveDataHelper();

    public override MachineTypeEnum GetInstanceType() {
        return MachineTypeEnum.TransitCable;
    }

    public override StreamedHologramData GenerateUnbuiltHologramData() {
        return new MonorailHologramData();
    }

    /// <summary>
    /// Runs when a cable streams in. It attaches the rail visuals, restores neighbor links and
    /// hides the default machine renderers.
    /// </summary>
    public override void OnStreamIn(ref StreamedMachineData<TransitCableInstance, TransitCableDefinition> streamedData, ref TransitCableInstance inst) {
        if(inst.myDef is TransitCableDefinition cableDef) {
            // Rail visuals are looked up by the definition's visuals index. The special renderer
            // is whatever IStreamedMachineInstance the visuals contain.
            inst.railVisuals = RenderVisualsController.main.GetVisualsFromLoadedDefinition(cableDef.railVisualsDefinition.index);
            inst.specialRenderer = inst.railVisuals.GetComponentInChildren<IStreamedMachineInstance>();
        }

        TransitCableInstance tempInst = inst;

        // nextCableConnectionSides and nextCableConnections are parallel arrays. A true side makes
        // the other cable a front neighbor of this one and makes this one a back neighbor of it;
        // false does the reverse. The Contains checks keep each link from being added twice.
        for(int i=0;i<inst.nextCableConnectionSides.Length;++i){
            if(inst.nextCableConnectionSides[i]){
                WorldGrid.inst.TryGetById(TransitLineGlobals.LINE_LAYER, inst.nextCableConnections[i], out GPUInstancerPrefab prefab);
                if(prefab != null && prefab.gameObject.TryGetComponent(out TransitCableColliderComponent transitLine)) {
                    if(!tempInst.attachedFrontNeighborList.Contains(transitLine.instanceRef)) {
                        tempInst.attachedFrontNeighborList.Add(transitLine.instanceRef);
                    }
                    // The reverse link is checked against streamedData.myInstRef but added as a
                    // new ref built from inst.
                    if(!transitLine.instanceRef.Get().attachedBackNeighborList.Contains(streamedData.myInstRef)) {
                        transitLine.instanceRef.Get().attachedBackNeighborList.Add(new MachineInstanceRef<TransitCableInstance>(inst));
                    }
                }
            } else {
                WorldGrid.inst.TryGetById(TransitLineGlobals.LINE_LAYER, inst.nextCableConnections[i], out GPUInstancerPrefab prefab);
                if(prefab != null && prefab.gameObject.TryGetComponent(out TransitCableColliderComponent transitLine)) {
                    if(!tempInst.attachedBackNeighborList.Contains(transitLine.instanceRef)) {
                        tempInst.attachedBackNeighborList.Add(transitLine.instanceRef);
                    }
                    if(!transitLine.instanceRef.Get().attachedFrontNeighborList.Contains(streamedData.myInstRef)) {
                        transitLine.instanceRef.Get().attachedFrontNeighborList.Add(new MachineInstanceRef<TransitCableInstance>(inst));
                    }
                }
            }
        }
        // The cable span for the next cable must also add this as a neighbor to them
        for (int i = 0; i < inst.cableSpans.Length; ++i)
        {
            foreach (var span in inst.cableSpans[i]){
                // Every span cable becomes a front neighbor, and this cable is added to that
                // cable's back list.
                WorldGrid.inst.TryGetById(TransitLineGlobals.LINE_LAYER, span.cableId, out GPUInstancerPrefab prefab);
                if(prefab != null && prefab.gameObject.TryGetComponent(out TransitCableColliderComponent transitLine)) {
                    if(!tempInst.attachedFrontNeighborList.Contains(transitLine.instanceRef)) {
                        tempInst.attachedFrontNeighborList.Add(transitLine.instanceRef);
                    }
                    if(!transitLine.instanceRef.Get().attachedBackNeighborList.Contains(streamedData.myInstRef)) {
                        transitLine.instanceRef.Get().attachedBackNeighborList.Add(new MachineInstanceRef<TransitCableInstance>(inst));
                    }
                }
            }
        }

        // Connections are one-way, so we need to check for connections from nearby cables
        if(inst.attachedFrontNeighborList.Count != inst.nextCableConnections.Length) {
            // Makes sure the type index and both lists exist before any link is added.
            InitializeSpecialMachineRef(ref inst);
            List<GenericMachineInstanceRef> potentialCables = WorldGrid.inst.GetSurroundingMachinesByDefType(inst.GetMainGridSpace(), TransitLineGlobals.TransitCableDefinition, 4);
            for(int i=0; i < potentialCables.Count; ++i){
                ref TransitCableInstance potentialCableInst = ref potentialCables[i].GetTyped<TransitCableInstance>();
                // Cables that already list this one as a front neighbor are skipped.
                if(potentialCableInst.attachedFrontNeighborList.Contains(new MachineInstanceRef<TransitCableInstance>(inst))) {
                    continue;
                }
                for(int j=0;j<potentialCableInst.nextCableConnectionSides.Length;++j){
                    // A nearby cable whose front-side connection names this instance id gets this
                    // cable as a front neighbor, and it becomes a back neighbor here.
                    if(potentialCableInst.nextCableConnectionSides[j] && potentialCableInst.nextCableConnections[j] == streamedData.myInstRef.instanceId){
                        potentialCableInst.attachedFrontNeighborList.Add(new MachineInstanceRef<TransitCableInstance>(inst));
                        inst.attachedBackNeighborList.Add(potentialCables[i].Cast<TransitCableInstance>());
                    }
                }
            }
        }

        {
            // The streamed machine's own renderers get an empty material array and are disabled,
            // so they draw nothing.
            streamedData.renderMaterialsList = streamedData.machineVisuals.GetComponents<Renderer>();
            for(int i=0; i < streamedData.renderMaterialsList.Length; ++i) {
                streamedData.renderMaterialsList[i].sharedMaterials = new Material[0];
                streamedData.renderMaterialsList[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Does nothing once the machine manager already holds a list for this type.
    /// </summary>
    public override void Register(MachineManager machineManager) {
        if (machineManager.typeBasedLists[(int)GetInstanceType()] == null) {
            // MACHINE_ID is the numeric value of the type enum.
            MACHINE_ID = (uint)GetInstanceType();
            myMachineList = GenerateMachineList();
            machineManager.AddMachine(this, CreateResourceContainerImplementation());
        }
    }

    public override MachineInstanceList<TransitCableInstance, TransitCableDefinition> GenerateMachineList() {
        // MonorailRailMachineList also erases the cable's track mesh when an instance is
        // destroyed.
        return MonorailRailMachineList.InitListForDef(this);
    }

    
    public override void OnBuild(MachineInstanceRef<TransitCableInstance> instRef, in SaveState.BuildableSaveData saveData) {
        ref TransitCableInstance inst = ref instRef.Get();

        inst.lastUpdateCheckConnectionsTime = -1f;

        // For colliders and wire connection
        SaveState.TransitCableSaveData specialDataRail = new SaveState.TransitCableSaveData();
        // Fills the temporary record from the instance's current connection data and logs a
        // warning whenever that succeeds. The saved special data then overwrites the record.
        if(TransitLineGlobals.TransitCableDefinition.TryBuildAndOverwriteFromInstance(inst, specialDataRail, null)) {
            Debug.LogWarning("UH OH: " + instRef.ToString());
        }
        specialDataRail.LoadValuesFromActualTypes(saveData.specialData);

        // connectedCables gets one slot per extra cable record.
        System.Array.Resize(ref inst.connectedCables, specialDataRail.extraCableData.Count);

        if(inst.attachedPreviewAreas==null){
            inst.attachedPreviewAreas = new List<CurvedEdge>();
        } else {
            inst.attachedPreviewAreas.Clear();
        }
        // Each record adds two areas, endPt1 then endPt2, even when a lookup fails. Record i
        // therefore stays at indices 2i and 2i+1, which OnDeconstruct relies on.
        for(int i=0;i<specialDataRail.extraCableData.Count;++i) {
            if(!WorldGrid.inst.TryGetAreaByUniqueId(specialDataRail.extraCableData[i].endPt1, out CurvedEdge edge1)) {
                Debug.Log("Failed get curved edge for connected cable 1");
            }
            inst.attachedPreviewAreas.Add(edge1);
            if(!WorldGrid.inst.TryGetAreaByUniqueId(specialDataRail.extraCableData[i].endPt2, out CurvedEdge edge2)) {
                Debug.Log("Failed get curved edge for connected cable 2");
            }
            inst.attachedPreviewAreas.Add(edge2);
        }

        // Update attached neighbor list
        inst.ClearNeighborList();
        TransitLineGlobals.TransitCableDefinition.UpdateNeighborsList(ref inst, instRef);
        
        // In case of build after load-in
        List<GenericMachineInstanceRef> potentialCables = new List<GenericMachineInstanceRef>();
        
        // Nearby cables that meet this one at either attach point, in either direction, rebuild
        // their own neighbor lists as well.
        WorldGrid.inst.GetSurroundingMachinesByDefType(inst.GetMainGridSpace(), TransitLineGlobals.TransitCableDefinition, 4, ref potentialCables);
        for(int i=0; i < potentialCables.Count; ++i){
            ref TransitCableInstance potentialCableInst = ref potentialCables[i].GetTyped<TransitCableInstance>();
            if(potentialCableInst.ConnectsTo(in inst.attachPointA) || potentialCableInst.ConnectsTo(in inst.attachPointB) ||
                inst.ConnectsTo(in potentialCableInst.attachPointA) || inst.ConnectsTo(in potentialCableInst.attachPointB)) {
                potentialCableInst.ClearNeighborList();
                TransitLineGlobals.TransitCableDefinition.UpdateNeighborsList(ref potentialCableInst, potentialCables[i].Cast<TransitCableInstance>());
            }
        }

        List<TransitDepotInstance.CableSummary> frontCables = null, backCables = null;
        // GetDepot finds the depot at each end and fills that end's cable summaries. Only when
        // both ends reach a depot do the two depots exchange summaries, each receiving the other
        // end's cables and depot.
        MachineInstanceRef<TransitDepotInstance> frontDepot = inst.GetDepot(true, ref frontCables), backDepot = inst.GetDepot(false, ref backCables);
        if (frontDepot.IsValid() && backDepot.IsValid()) {
            backDepot.Get().HandleCableChanges(frontCables, frontDepot);
            frontDepot.Get().HandleCableChanges(backCables, backDepot);
        }

        // Logs when either array is still null after building.
        if (inst.connectedCables == null || inst.stalledBatches == null) {
            Debug.Log("oh no not good: " + instRef.ToString());
        }
    }

    /// <summary>
    /// Removes the cable. Its travel distance is added to the global total, every batch on it is
    /// unloaded into cable.output, and it is unlinked from its neighbors.
    /// </summary>
    public override void OnDeconstruct(ref TransitCableInstance cable) {
        TerminalManager.instance.LocalWorldModel.MassTransitManager.TotalDistanceTraveled += cable.massTransitCurrentDistanceTraveled;
        TransitVisualsManager.FetchAndClearAllBatchesForCable(new MachineInstanceRef<TransitCableInstance>(cable), out List<TransitBatchInstance> loadedBatches, out List<TransitBatchInstance> offloadedBatches);
        while(loadedBatches.Count > 0) {
            List<ResourceStack> returnItems = new List<ResourceStack>();
            // batch is a struct copy. UnloadBatch still empties the currentLoad array it shares
            // with the stored batch, but the isVisible change affects only the copy passed to the
            // manager calls.
            TransitBatchInstance batch = loadedBatches[loadedBatches.Count - 1];
            batch.UnloadBatch(ref returnItems);
            bool vis = batch.isVisible;
            batch.isVisible = false;
            if(vis) {
                // Visible batches are despawned before they are removed.
                TransitVisualsManager.TransitBatchDespawning(in batch);
            }
            TransitVisualsManager.RemoveLoadedBatch(in batch);
            foreach(ResourceStack stk in returnItems){
                cable.output.Add(stk);
            }
        }
        while(offloadedBatches.Count > 0) {
            List<ResourceStack> returnItems = new List<ResourceStack>();
            TransitBatchInstance batch = offloadedBatches[offloadedBatches.Count - 1];
            batch.UnloadBatch(ref returnItems);
            bool vis = batch.isVisible;
            batch.isVisible = false;
            if(vis) {
                TransitVisualsManager.TransitBatchDespawning(in batch);
            }
            TransitVisualsManager.RemoveOffloadedBatch(in batch);
            foreach(ResourceStack stk in returnItems){
                cable.output.Add(stk);
            }
        }

        // For each connected cable, this cable is removed from the front lists of that cable's
        // back neighbors and from the back lists of its front neighbors.
        for(int i=0;i<cable.connectedCables.Length; ++i){
            if(cable.connectedCables[i].IsValid()){
                foreach(MachineInstanceRef<TransitCableInstance> backConn in cable.connectedCables[i].Get().attachedBackNeighborList) {
                    if(backConn.Get().attachedFrontNeighborList.Contains(new MachineInstanceRef<TransitCableInstance>(cable))) {
                        backConn.Get().attachedFrontNeighborList.Remove(new MachineInstanceRef<TransitCableInstance>(cable));
                    }
                }
                foreach(MachineInstanceRef<TransitCableInstance> frontConn in cable.connectedCables[i].Get().attachedFrontNeighborList) {
                    if(frontConn.Get().attachedBackNeighborList.Contains(new MachineInstanceRef<TransitCableInstance>(cable))) {
                        frontConn.Get().attachedBackNeighborList.Remove(new MachineInstanceRef<TransitCableInstance>(cable));
                    }
                }
            }
            // Relies on two preview areas per connected cable, as OnBuild arranges. Their conveyor
            // network link is cleared only when both areas exist.
            if(cable.attachedPreviewAreas[i*2]!=null && cable.attachedPreviewAreas[i*2 + 1] != null){
                cable.attachedPreviewAreas[i*2].attachedConveyorNetwork = null;
                cable.attachedPreviewAreas[i*2 + 1].attachedConveyorNetwork = null;
            }
        }
    }

    public override void InitInstance(ref TransitCableInstance newInstance) {
        base.InitInstance(ref newInstance);
    }

    /// <summary>
    /// The storage register keeps a back reference to this definition.
    /// </summary>
    public override FunctionContainerForMachineInstance<TransitCableInstance> CreateResourceContainerImplementation() {
        var storageRegister = new TransitCableStorageRegister();
        storageRegister.machineDef = this;
        return storageRegister;
    }

    /// <summary>
    /// Sets the type index and creates the neighbor lists only when they are missing, so existing
    /// links are kept.
    /// </summary>
    public void InitializeSpecialMachineRef(ref TransitCableInstance inst) {
        inst.commonInfo.typeIndex = GetInstanceType();
        inst.attachedFrontNeighborList ??= new List<MachineInstanceRef<TransitCableInstance>>();
        inst.attachedBackNeighborList ??= new List<MachineInstanceRef<TransitCableInstance>>();
    }

    /// <summary>
    /// Adds the cable to the area's attached machines once, however often it is called.
    /// </summary>
    public void AttachCableMidPoint(ref TransitCableInstance inst, Area area) {
        GenericMachineInstanceRef cableRef = new MachineInstanceRef<TransitCableInstance>(inst);
        if(!area.attachedMachines.Contains(cableRef)) {
            area.attachedMachines.Add(cableRef);
        }
    }

    /// <summary>
    /// Returns false and leaves saveData untouched when the instance has no connections, spans or
    /// preview areas. Otherwise it overwrites saveData and returns true.
    /// </summary>
    public bool TryBuildAndOverwriteFromInstance(in TransitCableInstance inst, SaveState.TransitCableSaveData saveData, List<System.IConvertible> pushTo) {
        if(inst.nextCableConnections == null && inst.cableSpans == null && inst.attachedPreviewAreas == null) {
            return false;
        }
        saveData.selfId = inst.commonInfo.instanceId;
        // Only the first two connection ids are saved; a missing one is written as 0.
        saveData.nextCablePtOneId = inst.nextCableConnections != null && inst.nextCableConnections.Length > 0 ? inst.nextCableConnections[0] : 0;
        saveData.nextCablePtTwoId = inst.nextCableConnections != null && inst.nextCableConnections.Length > 1 ? inst.nextCableConnections[1] : 0;
        saveData.cableSpans.Clear();
        if(inst.cableSpans != null) {
            // Spans from all the lists are flattened into one list.
            foreach(List<CableSpan> spans in inst.cableSpans) {
                saveData.cableSpans.AddRange(spans);
            }
        }
        saveData.extraCableData.Clear();
        if(inst.attachedPreviewAreas != null) {
            // Preview areas are saved in pairs: with five areas, pairs 0-1 and 2-3 are stored and
            // the fifth is dropped. A null area is saved as id 0, and every pair gets the same
            // instance-level front flags.
            for(int i = 0; i + 1 < inst.attachedPreviewAreas.Count; i += 2) {
                saveData.extraCableData.Add(new ExtraCableSaveData {
                    endPt1 = inst.attachedPreviewAreas[i]?.uniqueId ?? 0,
                    endPt2 = inst.attachedPreviewAreas[i + 1]?.uniqueId ?? 0,
                    isEndPt1Front = inst.isFrontAttachedA,
                    isEndPt2Front = inst.isFrontAttachedB
                });
            }
        }
        // Values are pushed only when a target list is given.
        if(pushTo != null) {
            saveData.PushValues(pushTo);
        }
        return true;
    }

    [System.Serializable]
    public class CableSpan {
        public uint cableId;
    }

    [System.Serializable]
    public class ExtraCableSaveData {
        public uint endPt1;
        public uint endPt2;
        public bool isEndPt1Front;
        public bool isEndPt2Front;
        public List<TransitDepotDefinition.BatchSaveData> stalledBatches;
    }

    /// <summary>
    /// Saves the rotation, attachPointA rounded to the grid as gridMin, and the cable's connection
    /// data.
    /// </summary>
    public override void SaveStateData(ref TransitCableInstance inst, ref SaveState.BuildableSaveData saveData) {
        saveData.buildType = uniqueId;
        saveData.gridYaw = inst.gridInfo.rotationIndex; // Useless but to keep code more cohesive across types
        saveData.gridMin = Vector3Int.RoundToInt(inst.attachPointA);

        if(inst.myDef is TransitCableDefinition transitCableDef) {
            // Overwrites the definition's shared save instance and pushes its values into
            // specialData, which is created if missing and cleared if present.
            SaveState.TransitCableSaveData specialData = inst.myDef.saveHelper.saveInstance;
            transitCableDef.TryBuildAndOverwriteFromInstance(inst, specialData, null);

            if(saveData.specialData == null) {
                saveData.specialData = new List<System.IConvertible>();
            } else {
                saveData.specialData.Clear();
            }
            specialData.PushValues(saveData.specialData);
        }
    }

    /// <summary>
    /// Rebuilds the cable at the grid space nearest the saved gridMin, fits its rail visuals,
    /// attaches it to neighboring areas and restores neighbor links from the saved records.
    /// </summary>
    public override void LoadStateData(ref TransitCableInstance inst, in SaveState.BuildableSaveData saveData) {
        inst.gridInfo.rotationIndex = saveData.gridYaw;

        GridSpace curGs = WorldGrid.inst.FindClosestSpaceAtPos((Vector3Int)saveData.gridMin);
        // A missing space is logged and loading continues.
        if(curGs == null) {
            Debug.LogError("Grid space for load in is null at: " + saveData.gridMin.ToString() + "\nNot Found!");
        }
        BuildRequest request = new BuildRequest(curGs, false, inst.gridInfo.rotationIndex, this);
        BuildRequest.BuildError error = WorldGrid.inst.BuildMachineAtPositionInternal(request, out GenericMachineInstanceRef instRef);
        ref TransitCableInstance buildInst = ref instRef.GetTyped<TransitCableInstance>();
        WorldGrid.inst.TryGetAreaFromGridSpace(curGs, Priority.Conveyor, Priority.Transit, out Area area);

        // A track mesh takes priority. Otherwise the special renderer is treated as a
        // StreamableMonorailRail and fitted to the instance.
        if(buildInst.railVisuals!=null){
            MonorailTrackMesh monorailTrackComp = buildInst.railVisuals.GetComponentInChildren<MonorailTrackMesh>();
            if(monorailTrackComp!=null) {
                monorailTrackComp.Init(ref buildInst);
            } else if(buildInst.specialRenderer != null) {
                ((StreamableMonorailRail)buildInst.specialRenderer).MatchToInstance(ref buildInst);
            }
        }

        if(area != null) {
            // Connect your parent conveyor
            if(buildInst.isElevated){
                // An elevated cable attaches to the area half a step forward and one step down. A
                // non-elevated cable attaches to the area half a step forward and one step up.
                Vector3 attachSpaceOffset = 0.5f * WorldGrid.forwardForRotation[buildInst.gridInfo.rotationIndex] + 
                WorldGrid.PosFromGridVec(WorldGrid.DIR_DOWN_ADJACENT_INDEX, 1.0f);
                GridSpace attachSpace = buildInst.GetMainGridSpace().Add(attachSpaceOffset);
                if(WorldGrid.inst.TryGetAreaFromGridSpace(attachSpace, Priority.Conveyor, Priority.Transit, out Area attachArea)) {
                    ConveyorDefinition.AttachToUnderneathArea(ref buildInst, attachArea);
                }
            } else {
                Vector3 attachSpaceOffset = 0.5f * WorldGrid.forwardForRotation[buildInst.gridInfo.rotationIndex] + 
                WorldGrid.PosFromGridVec(WorldGrid.DIR_UP_ADJACENT_INDEX, 1.0f);
                GridSpace attachSpace = buildInst.GetMainGridSpace().Add(attachSpaceOffset);
                if(WorldGrid.inst.TryGetAreaFromGridSpace(attachSpace, Priority.Conveyor, Priority.Transit, out Area attachArea)) {
                    ConveyorDefinition.AttachToOverhangingArea(ref buildInst, attachArea);
                }
            }
            // The area at attachPointB gets the cable as an attached machine.
            if(WorldGrid.inst.TryGetAreaFromGridSpace(WorldGrid.inst.FindClosestSpaceAtPos(buildInst.attachPointB), Priority.Conveyor, Priority.Transit, out Area attachArea2)) {
                AttachCableMidPoint(ref buildInst, attachArea2);
            }

            // Only TransitCableSaveData entries are applied. The cable's collider prefab is looked
            // up by selfId, and its first child must carry a CreateGameObject.
            for(int i = 0; i < saveData.specialData.Count; ++i){
                if(saveData.specialData[i] is SaveState.TransitCableSaveData transitCableData) {
                    WorldGrid.inst.TryGetById(TransitLineGlobals.LINE_LAYER, transitCableData.selfId, out GPUInstancerPrefab prefab);
                    if(prefab != null && prefab.gameObject != null && prefab.gameObject.TryGetComponent(out TransitCableColliderComponent transitLine)) {
                        if(prefab.transform.GetChild(0).gameObject.TryGetComponent(out CreateGameObject ccoTemp)) {
                            // nextCablePtOneId becomes a front neighbor, nextCablePtTwoId a back
                            // neighbor, and every span cable a front neighbor. Each link is added
                            // in both directions, and only once.
                            if(transitLine.instanceRef.IsValid() && WorldGrid.inst.TryGetById(TransitLineGlobals.LINE_LAYER, transitCableData.nextCablePtOneId, out GPUInstancerPrefab prefab2)) {
                                if(prefab2.gameObject.TryGetComponent(out TransitCableColliderComponent transitLine2)) {
                                    if(!transitLine.instanceRef.Get().attachedFrontNeighborList.Contains(transitLine2.instanceRef)) {
                                        transitLine.instanceRef.Get().attachedFrontNeighborList.Add(transitLine2.instanceRef);
                                    }
                                    if(!transitLine2.instanceRef.Get().attachedBackNeighborList.Contains(transitLine.instanceRef)) {
                                        transitLine2.instanceRef.Get().attachedBackNeighborList.Add(transitLine.instanceRef);
                                    }
                                }
                            }
                            if(transitLine.instanceRef.IsValid() && WorldGrid.inst.TryGetById(TransitLineGlobals.LINE_LAYER, transitCableData.nextCablePtTwoId, out GPUInstancerPrefab prefab3)) {
                                if(prefab3.gameObject.TryGetComponent(out TransitCableColliderComponent transitLine3)) {
                                    if(!transitLine.instanceRef.Get().attachedBackNeighborList.Contains(transitLine3.instanceRef)) {
                                        transitLine.instanceRef.Get().attachedBackNeighborList.Add(transitLine3.instanceRef);
                                    }
                                    if(!transitLine3.instanceRef.Get().attachedFrontNeighborList.Contains(transitLine.instanceRef)) {
                                        transitLine3.instanceRef.Get().attachedFrontNeighborList.Add(transitLine.instanceRef);
                                    }
                                }
                            }
                            for(int j = 0; j < transitCableData.cableSpans.Count; ++j) {
                                if(WorldGrid.inst.TryGetById(TransitLineGlobals.LINE_LAYER, transitCableData.cableSpans[j].cableId, out GPUInstancerPrefab prefab4)) {
                                    if(transitLine.instanceRef.IsValid() && prefab4.gameObject.TryGetComponent(out TransitCableColliderComponent transitLine4)) {
                                        if(!transitLine.instanceRef.Get().attachedFrontNeighborList.Contains(transitLine4.instanceRef)) {
                                            transitLine.instanceRef.Get().attachedFrontNeighborList.Add(transitLine4.instanceRef);
                                        }
                                        if(!transitLine4.instanceRef.Get().attachedBackNeighborList.Contains(transitLine.instanceRef)) {
                                            transitLine4.instanceRef.Get().attachedBackNeighborList.Add(transitLine.instanceRef);
                                        }
                                    }
                                }
                            }

                        } else {
                            Debug.Log("CreateGameObject() not set for" + (prefab.transform.GetChild(0).ToString() == null ? "null" : prefab.transform.GetChild(0).ToString()));
                        }
                    } else {
                        Debug.Log("Prefab for colid null");
                    }
                }
            }
        }
    }

    public bool isSingleHanger;
    public bool isLastAttached;

    public bool IsSingleHangerVisual() => isSingleHanger;

    /// <summary>
    /// MonorailTrackMeshManager.Setup takes its MonorailTrackMesh template from this prefab.
    /// </summary>
    public GameObject railVisualsPrefab;
}
