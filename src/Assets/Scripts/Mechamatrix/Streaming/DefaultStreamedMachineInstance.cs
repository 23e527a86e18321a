/*
 * Links one machine's streamed data to its visuals object. Built machines have a non-negative
 * index and read their StreamedMachineData from arrayRef, the definition's shared array. Previews
 * made by GenerateUnbuilt have index -1 and keep their own copy in unbuiltData; GetStreamedDataRef
 * picks between the two. Outline, material and enable or disable calls all go through that
 * reference and through StreamingManager_Ingame's draw queue.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Assertions;

public class DefaultStreamedMachineInstance<T, V> : ITypedStreamedMachineInstance<T, V>, IStreamedMachineInstance
    where T : struct, IMachineInstance<T, V>, IMachineInstance<T>
    where V : MachineDefinition<T, V> {
    public MachineVisuals<T, V> myVisuals;
    public int index;


    [System.NonSerialized]
    public StreamedMachineData<T, V>[] arrayRef;

    [System.NonSerialized]
    public StreamedMachineData<T, V> unbuiltData;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static DefaultStreamedMachineInstance<T, V> Generate(int myIndex,
                                                                ref StreamedMachineData<T, V>[] myArrayRef,
                                                                V sourceType) {
        var streamedData = new DefaultStreamedMachineInstance<T, V>();
        streamedData.index = myIndex;
        // arrayRef keeps the array object passed in. If that array is replaced, ResetArrayRef must
        // repoint it, or lookups read the old one.
        streamedData.arrayRef = myArrayRef;

        var nd = sourceType.GenerateStreamingData(myIndex);
        nd.streamedInstance = streamedData;
        nd.type = sourceType;
        nd.setAudioIdleFromIsOn = sourceType.ShouldTieIdleAudioWithIsOnState();
        nd.usesOverlays = sourceType.visualsPrefabData != null && sourceType.visualsPrefabData.Count > 1;
        myArrayRef[myIndex] = nd;

        return streamedData;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetArrayRef(ref StreamedMachineData<T, V>[] myArrayRef) {
        arrayRef = myArrayRef;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitForMachineVisuals(MachineVisuals<T, V> vis, ref T inst) {
        var newRef = inst.myDef.GenerateStreamingData(index);
        FastMove.FromTo(ref newRef, out unbuiltData);
        unbuiltData.streamedInstance = this;
        unbuiltData.InitState(ref inst);
        myVisuals = vis;
        vis.transform.SetParent(null);
        vis.streamedInstance = this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearMachineVisualsReferences() {
        myVisuals = null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static DefaultStreamedMachineInstance<T, V> GenerateUnbuilt(V typeData, StreamedHologramData hologramData = null) {
        var unbuiltVis = Object.Instantiate(typeData.visualsPrefabData[0],
                          StreamingManager_Ingame.Instance.visualsParent.transform)
                      .GetComponent<MachineVisuals<T, V>>();

        unbuiltVis.overlaysBehaviour = OverlaysBehaviour.DisableSummaryOverlays;
        unbuiltVis.transform.position = Vector3.one;

        var res = new DefaultStreamedMachineInstance<T, V>() {
            myVisuals = unbuiltVis,
            index = -1,
            arrayRef = null,
        };

        T shimInst = default;
        typeData.InitInstance(ref shimInst);
        shimInst.SetGameObjReference(unbuiltVis.gameObject);
        shimInst.GetCommonInfoRef(ref shimInst).Build();
        shimInst.GetGridInfoRef(ref shimInst).isUnbuilt = true;
        unbuiltVis.Init(ref shimInst);
        typeData.myOriginalInstanceReference = shimInst;
        var q = typeData.GenerateStreamingData(-1, hologramData);
        FastMove.FromTo(ref q, out res.unbuiltData);
        res.unbuiltData.streamedInstance = res;
        res.unbuiltData.hologramData = hologramData;
        res.unbuiltData.InitState(ref shimInst);
        return res;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MachineBasedLogisticsObject GetLogisticsObject() {
        // Valid only for previews, whose index is -1.
        Assert.AreEqual(-1, index);
        return unbuiltData.type.GetLogisticsObject(ref unbuiltData.type.myOriginalInstanceReference, this);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetErasingStatus(bool isErasing) {
        unbuiltData.animState.testIsDeconstructing = isErasing;
        unbuiltData.animState.offsetAnimChangeTimer = Time.unscaledTime + unbuiltData.type.OverrideBuildAnimationDuration(ref unbuiltData.type.myOriginalInstanceReference);
        unbuiltData.UpdateBuildAnimations(ref unbuiltData.type.myOriginalInstanceReference);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref StreamedMachineCommonData GetCommonData() {
        return ref GetStreamedDataRef().commonData;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref StreamedMachineData<T, V> GetStreamedDataRef() {
        if (index < 0) {
            return ref unbuiltData;
        }

        return ref arrayRef[index];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnBuild(ref StreamedMachineCommonData commonData) {
        commonData.streamedInstance = this;

        StreamingManager_Ingame.Instance.AddToQueue<T, V>(index, 0);
        StreamingManager_Ingame.Instance.eligibleForDrawing = true;
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable(ref StreamedMachineData<T, V> visualsData) {
        StreamingManager_Ingame.Instance.ReleaseFromDisplayList<T, V>(index);
        StreamingManager_Ingame.Instance.SetEligibleForDrawing();

        visualsData.ReleaseAudio();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable(ref StreamedMachineData<T, V> visualsData) {
        StreamingManager_Ingame.Instance.AddToQueue<T, V>(visualsData.myIndex, 0);
        StreamingManager_Ingame.Instance.eligibleForDrawing = true;
        visualsData.RefreshAudioState();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RenderOutline() {
        ref var commonData = ref GetCommonData();
        StreamedMachineData<T, V>.Base_RenderOutline(ref commonData, ref commonData.myInstanceRef);
        var visuals = GetStreamedDataRef().machineVisuals;
        if (visuals == null) {
            return;
        }

        for (var i = 0; i < visuals.componentsList.Count; ++i) {
            visuals.componentsList[i].RenderOutline();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetOutline(bool on) {
        ref var commonData = ref GetCommonData();

        var visuals = GetStreamedDataRef().machineVisuals;
        if (visuals != null) {
            visuals.outlineEnabled = on;
        }
        
        // With the outline on, the base property index comes from the visuals' current status;
        // when it is off or there are no visuals, the index is 0.
        commonData.basePropertyIndex = on && myVisuals != null ? myVisuals.GetOverlayPropertyStateForCurrentStatus() : 0;

        UpdateMaterialPropVariations(ref commonData);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool UpdateMaterialPropVariations(ref StreamedMachineCommonData commonData) =>
        UpdateMaterialProps(ref commonData, in GetStreamedDataRef().myInstRef, commonData.isHigh ? 1 : 0);


    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool UpdateMaterialProps(ref StreamedMachineCommonData commonData, in MachineInstanceRef<T> myInstRef, float newW = 0f) {
        var hasChanges = false;

        ref var streamState = ref GetStreamedDataRef();
        if (streamState.hologramData != null) {
            if (commonData.IsVisible()) {
                streamState.hologramData.updateProps = true;
                hasChanges = true;
            }
        } else if (streamState.machineVisuals != null) {
            streamState.machineVisuals.SetMaterialProps(commonData.basePropertyIndex, newW);
            hasChanges = true;
        }

        return hasChanges;
    }
}
