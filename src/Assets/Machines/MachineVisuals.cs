using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class MachineVisuals<T, V> : MonoBehaviour where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V> {
    public enum AnimType {
        State,
        AmbientFX
    }

    public static readonly int AnimationComponentListCount = Enum.GetValues(typeof(AnimType)).Length;
    public static readonly MaterialPropertyBlock MainPropBlock = new MaterialPropertyBlock();
    public static readonly int outlineOnPropID = Shader.PropertyToID("_OutlineOn");

    public V myDef;
    public List<MachineAnimComponent>[] animComponents = new List<MachineAnimComponent>[AnimationComponentListCount];

    [NonSerialized]
    public StreamedMachineData<T, V> preRenderData;

    [NonSerialized]
    public int machineInstanceReference;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void InitAnimStateForMachine(ref StreamedAnimStateForMachines animState, ref MachineInstanceRef<T> instRef) {
        animState.globalStateIndexOffset = 0;
        animState.offsetAnimChangeTimer = -1f;
        animState.testIsDeconstructing = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TickAnimComponents(in float dt, AnimType animType, ref StreamedMachineData<T, V> streamedData) {
        var components = animComponents[(int) animType];
        if (components == null) {
            return;
        }

        var isOn = streamedData.commonData.GetIsOn();
        for (var i = 0; i < components.Count; ++i) {
            streamedData.RunAnims(components[i], dt, isOn);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void UpdateVisuals(ref T machineInstance, float dt) {
        TickAnimComponents(in dt, AnimType.State, ref preRenderData);
        TickAnimComponents(in dt, AnimType.AmbientFX, ref preRenderData);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual StreamedHologramData GenerateHologramData(ref StreamedMachineData<T, V> visData) {
        var def = visData.type != null ? visData.type : myDef;
        return def != null ? def.GenerateUnbuiltHologramData() : null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual bool ShouldAudioPlay() {
        return preRenderData.audioInRange && preRenderData.commonData.GetIsOn();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void CopyAudio(ref MachineFMODSource[] audioSources) {
        if (audioSources == null) {
            audioSources = Array.Empty<MachineFMODSource>();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void HandleCleanup() {
        preRenderData.ReleaseAudio();
    }
}
