/*
 * A visual component for a streamed machine type. Init caches the definition, the animation
 * components and the renderers found under the object. UpdateVisuals ticks the State animation
 * list and then the AmbientFX list against preRenderData, passing the machine's on flag. Overlay
 * state and outline are pushed to every cached renderer through one static MaterialPropertyBlock.
 * Audio should play only when preRenderData is in range and on, and HandleCleanup releases it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class MachineVisuals<T, V> : MonoBehaviour where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V> {
    public enum AnimType {
        State,
        AmbientFX
    }

    /// <summary>
    /// The count of AnimType values, 2, which sizes animComponents so each type indexes its own
    /// list.
    /// </summary>
    public static readonly int AnimationComponentListCount = Enum.GetValues(typeof(AnimType)).Length;
    /// <summary>
    /// Static readonly fields of a generic class exist once per closed type, so machines with the
    /// same T and V share this block; SetMaterialProps overwrites it before each use.
    /// </summary>
    public static readonly MaterialPropertyBlock MainPropBlock = new MaterialPropertyBlock();
    /// <summary>
    /// Shader property ids are looked up once rather than on every call.
    /// </summary>
    public static readonly int outlineOnPropID = Shader.PropertyToID("_OutlineOn");
    public static readonly int materialPropStateID = Shader.PropertyToID("_MaterialPropState");

    public V myDef;
    /// <summary>
    /// The array slots start null, and TickAnimComponents skips a type whose list is null. Init
    /// fills componentsList, not this array.
    /// </summary>
    public List<MachineAnimComponent>[] animComponents = new List<MachineAnimComponent>[AnimationComponentListCount];

    [NonSerialized]
    public StreamedMachineData<T, V> preRenderData;

    [NonSerialized]
    public int machineInstanceReference;

    [NonSerialized]
    public ITypedStreamedMachineInstance<T, V> streamedInstance;
    public OverlaysBehaviour overlaysBehaviour;
    public List<MachineAnimComponent> componentsList = new List<MachineAnimComponent>();
    public bool outlineEnabled;
    public Renderer[] renderers = Array.Empty<Renderer>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void InitAnimStateForMachine(ref StreamedAnimStateForMachines animState, ref MachineInstanceRef<T> instRef) {
        // Resets the offset, sets the change timer to -1 and clears the deconstructing flag.
        animState.globalStateIndexOffset = 0;
        animState.offsetAnimChangeTimer = -1f;
        animState.testIsDeconstructing = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TickAnimComponents(in float dt, AnimType animType, ref StreamedMachineData<T, V> streamedData) {
        // The enum cast picks the list: State is 0 and AmbientFX is 1.
        var components = animComponents[(int) animType];
        if (components == null) {
            return;
        }

        // The on flag is read once and passed to every component in the list.
        var isOn = streamedData.commonData.GetIsOn();
        for (var i = 0; i < components.Count; ++i) {
            streamedData.RunAnims(components[i], dt, isOn);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void UpdateVisuals(ref T machineInstance, float dt) {
        // State runs before AmbientFX, and both use preRenderData rather than machineInstance.
        TickAnimComponents(in dt, AnimType.State, ref preRenderData);
        TickAnimComponents(in dt, AnimType.AmbientFX, ref preRenderData);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual StreamedHologramData GenerateHologramData(ref StreamedMachineData<T, V> visData) {
        // Prefers the streamed type, falls back to myDef, and returns null when neither is set.
        var def = visData.type != null ? visData.type : myDef;
        return def != null ? def.GenerateUnbuiltHologramData() : null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual bool ShouldAudioPlay() {
        return preRenderData.audioInRange && preRenderData.commonData.GetIsOn();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void CopyAudio(ref MachineFMODSource[] audioSources) {
        // Only replaces a null array with an empty one; existing sources are left as they are.
        if (audioSources == null) {
            audioSources = Array.Empty<MachineFMODSource>();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static ref MachineFMODSource AssignMachineFMODSource(ref MachineFMODSource[] audioSources, ref FMODAudioSource source) {
        // Grows the array by one on each call (null becomes length 1) while keeping existing
        // entries, binds the new last slot to source and returns a ref to it. For example, 2
        // entries become 3 and index 2 is returned.
        Array.Resize(ref audioSources, audioSources == null ? 1 : audioSources.Length + 1);
        audioSources[audioSources.Length - 1].fmod = source;
        return ref audioSources[audioSources.Length - 1];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void HandleCleanup() {
        preRenderData.ReleaseAudio();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Init(ref T inst) {
        myDef = inst.myDef;
        // Clearing before AddRange means a second Init does not double the list.
        componentsList.Clear();
        componentsList.AddRange(GetComponentsInChildren<MachineAnimComponent>());
        // Replaces the renderer array wholesale; GetComponentsInChildren includes this object's
        // own components.
        renderers = GetComponentsInChildren<Renderer>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetOverlayPropertyStateForCurrentStatus() {
        // Returns 0 when overlays are disabled, when no streamed instance exists, or when the
        // instance reference index is negative.
        if (overlaysBehaviour == OverlaysBehaviour.DisableSummaryOverlays || streamedInstance == null) {
            return 0;
        }
        ref var data = ref streamedInstance.GetStreamedDataRef();
        if (data.myInstRef.index < 0) {
            return 0;
        }
        ref var inst = ref data.myInstRef.Get();
        // Maps the power status to 0..2 by subtracting one and clamping. For example, underlying
        // value 0 gives 0, 2 gives 1 and 5 gives 2.
        return Mathf.Clamp((int)inst.GetPowerInfoRef(ref inst).status - 1, 0, 2);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMaterialProps(int basePropertyIndex, float w) {
        // Packs the base property index into x and w into w, leaving y and z at zero.
        MainPropBlock.SetVector(materialPropStateID, new Vector4(basePropertyIndex, 0f, 0f, w));
        MainPropBlock.SetFloat(outlineOnPropID, outlineEnabled ? 1f : 0f);
        // Every cached renderer receives the same block, so all of them show the same state and
        // outline.
        for (var i = 0; i < renderers.Length; ++i) {
            renderers[i].SetPropertyBlock(MainPropBlock);
        }
    }
}
