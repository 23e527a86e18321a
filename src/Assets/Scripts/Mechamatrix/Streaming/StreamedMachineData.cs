using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Assertions;

public struct StreamedMachineData<MachineType, MachineDef>
    where MachineType : struct, IMachineInstance<MachineType, MachineDef>, IMachineInstance<MachineType>
    where MachineDef : MachineDefinition<MachineType, MachineDef> {
    public MachineInstanceRef<MachineType> myInstRef;
    public MachineDef type;
    public ITypedStreamedMachineInstance<MachineType, MachineDef> streamedInstance;
    public StreamedAnimStateForMachines animState;
    public int myIndex;

    // StreamedMachineAudioData
    public MachineAudioInstance[] audioInstances;
    public bool usesOverlays;
    public bool audioInRange;
    public bool hasActiveAudio;
    public bool setAudioIdleFromIsOn;
    public bool hasAudioUpdateFunction;
    public bool hasStateUpdateFunction;
    public UpdateAudioStateFunction<MachineType, MachineDef> updateAudioState;
    public UpdateStateFunction<MachineType, MachineDef> updateState;
    public UpdateTransformFunction<MachineType, MachineDef> updateXfms;
    public float audioRangeSqr;
    public byte[] stateInfo;

    // StreamedMachineVisualsData
    public MachineVisuals<MachineType, MachineDef> machineVisuals;
    public bool hasMachineVisuals;

    // Combined CommonData struct
    public StreamedMachineCommonData commonData;
    public StreamedHologramData hologramData;

    public ResTransportData[] entries;
    public int numEntries;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init(ref MachineType newInst) {
        myInstRef = new MachineInstanceRef<MachineType>(newInst);
        type = newInst.myDef;
        streamedInstance = newInst.myDef.CreateStreamingInstance(myIndex, ref type.streamedVisDataArray);
        var newAnimStateLocal = new StreamedAnimStateForMachines();
        MachineVisuals<MachineType, MachineDef>.InitAnimStateForMachine(ref newAnimStateLocal, ref myInstRef);
        animState = newAnimStateLocal;
        hasMachineVisuals = type.visualsPrefabData != null && type.visualsPrefabData.Count > 0;
        if (hasMachineVisuals) {
            type.InitVisualsForMachine(
                ref newInst,
                ref streamedInstance,
                StreamingManager_Ingame.Instance.visualsParent.transform, out machineVisuals);
        } else {
            machineVisuals = null;
        }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Reset() {
        machineVisuals = null;

        streamedInstance = null;
        myInstRef = default;
        type = default;
        hasMachineVisuals = false;
        animState = default;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RenderOutline() => Base_RenderOutline(ref commonData, ref commonData.myInstanceRef);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshOverlayMode(MachineStatus newStatus, ResourceInfo resourceInfo = null) {
        commonData.basePropertyIndex = Mathf.Clamp((int)newStatus - 1, 0, 2);
        commonData.isHigh = newStatus == MachineStatus.HighCapacity;

        streamedInstance.UpdateMaterialPropVariations(ref commonData);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateBuildAnimations(ref MachineType inst) {
        if (animState.offsetAnimChangeTimer > 0f) {
            type.UpdateMatricesForMachine(ref inst, ref animState, true);
            if (Time.unscaledTime >= animState.offsetAnimChangeTimer) {
                animState.offsetAnimChangeTimer = -1f;
            }
        }

        type.UpdateGlobalMatrix(ref inst, ref commonData.worldMatrix);
    }
    

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateMachineVisuals(ref MachineType inst, in float dt, in bool isVisible) {
        if (isVisible && machineVisuals != null) {
            Assert.IsTrue(hasMachineVisuals);

            machineVisuals.TickAnimComponents(in dt, MachineVisuals<MachineType, MachineDef>.AnimType.State,
                ref streamedInstance.GetStreamedDataRef());
            machineVisuals.TickAnimComponents(in dt, MachineVisuals<MachineType, MachineDef>.AnimType.AmbientFX,
                ref streamedInstance.GetStreamedDataRef());
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ToggleSpecificIsOnState(MachineIsOnState toggledStates) {
        streamedInstance.GetCommonData().ToggleSpecificIsOnState(toggledStates);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetIsOnState(MachineIsOnState newState) {
        streamedInstance.GetCommonData().SetIsOnState(newState);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ToggleOnOff(bool isOn) {
        streamedInstance.GetCommonData().ToggleOnOff(isOn);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateTransforms(ref MachineType inst) {
        type.UpdateMatricesForMachine(ref inst, ref animState);
        type.UpdateGlobalMatrix(ref inst, ref commonData.worldMatrix);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitState(ref MachineType inst) {
        type = inst.myDef;
        myInstRef = new MachineInstanceRef<MachineType>(inst);
        type.InitAnimState(in myInstRef, ref animState);
        type.InitStreamingDataFunctions(ref this, ref inst);
        var prefabCount = type.visualsPrefabData?.Count ?? 0;
        stateInfo = new byte[MachineVisuals<MachineType, MachineDef>.AnimationComponentListCount * prefabCount];

        if (!hasMachineVisuals) {
            animState.globalStateIndexOffset = -1;
            machineVisuals = null;
        } else {
            if (type.OverrideBuildAnimations(ref inst)) {
                animState.offsetAnimChangeTimer = Time.unscaledTime + type.OverrideDelayBeforeBuildAnims(ref inst) +
                                                  type.OverrideBuildAnimationDuration(ref inst);
            } else {
                animState.testIsDeconstructing = false;
                animState.offsetAnimChangeTimer = -1f;
            }

            if (type.OverrideBuildAnimations(ref inst) == false) {
                UpdateMachineVisuals(ref inst, 0f, false);
            }
        }

        commonData.isHigh = inst.GetPowerInfoRef(ref inst).status == MachineStatus.HighCapacity;

        streamedInstance.UpdateMaterialPropVariations(ref commonData);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateAudioRange(in float curPlayerSqrDist) {
        audioInRange = curPlayerSqrDist < audioRangeSqr;
        if (audioInRange && audioInstances == null) {
            type.InitializeAudioArray(ref this);
        }

        if (hasActiveAudio) {
            RefreshAudioState();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshAudioState() {
        if (stateInfo == null || audioInstances == null) {
            return;
        }
        
        if (audioInstances.Length != type.audioSources.Length) {
            Array.Resize(ref audioInstances, type.audioSources.Length);
        }

        var newStateInfoLength = (type.visualsPrefabData?.Count ?? 0) * MachineVisuals<MachineType, MachineDef>.AnimationComponentListCount;
        if (stateInfo.Length != newStateInfoLength) {
            Array.Resize(ref stateInfo, newStateInfoLength);
        }
        
        var updateAudio = hasAudioUpdateFunction;
        if (setAudioIdleFromIsOn) {
            for (var i = 0; i < audioInstances.Length; ++i) {
                if (i == 0) {
                    ref var idleRef = ref audioInstances[0];
                    idleRef.audioSource.fmod.ToggleSourcePlayback(
                        commonData.GetIsOn() && idleRef.audioSource.enabledInEditor && audioInRange, true);
                } else {
                    ref var aud = ref audioInstances[i];
                    if (aud.audioSource.timedRepeatSound) {
                        aud.playing = commonData.GetIsOn() && aud.audioSource.enabledInEditor && 
                                      audioInRange;
                    } else {
                        aud.audioSource.fmod.ToggleSourcePlayback(
                            commonData.GetIsOn() &&
                            aud.audioSource.enabledInEditor &&
                            audioInRange, true);
                    }
                }
            }
        }
        if (updateAudio) {
            updateAudioState(ref myInstRef.Get(), ref this);
            return;
        }

        var count = 0;
        for (var i = 1; i < audioInstances.Length; ++i) {
            ref var aud = ref audioInstances[i];
            if (aud.playing) {
                ++count;
            }

            if (!aud.audioSource.timedRepeatSound) {
                aud.audioSource.fmod.ToggleSourcePlayback(
                    commonData.GetIsOn() && aud.audioSource.enabledInEditor && audioInRange);
            }
        }

        if (count < 1) {
            hasActiveAudio = false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetOneShotAudioOn(int audioIndex) {
        ref var aud = ref audioInstances[audioIndex];
        aud.timer = aud.audioSource.repeatDelay.RandomInRange();
        aud.playing = audioInRange;
        hasActiveAudio = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateAudio() {
        if (!hasAudioUpdateFunction) {
            return;
        }

        updateAudioState(ref myInstRef.Get(), ref this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReleaseAudio() {
        if (audioInstances == null) {
            return;
        }

        if (hasActiveAudio) {
            RefreshAudioState();
        }

        if (audioInstances.Length > 0) {
            audioInstances[0].audioSource.fmod.ToggleSourcePlayback(false);
        }

        for (var i = 0; i < audioInstances.Length; ++i) {
            ref var aud = ref audioInstances[i];
            aud.playing = false;
            aud.secondPass = false;
            aud.timer = 9999999f;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsAnyAudioPlaying() {
        if (audioInstances == null) {
            return false;
        }

        for (var i = 0; i < audioInstances.Length; ++i) {
            ref var aud = ref audioInstances[i];
            if (i == 0 || !aud.audioSource.timedRepeatSound) {
                if (aud.audioSource.fmod.IsPlaying) {
                    return true;
                }
            } else {
                if (aud.playing) {
                    return true;
                }
            }
        }

        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Base_RenderOutline(ref StreamedMachineCommonData commonData, ref GenericMachineInstanceRef instanceRef) {
        MachineVisuals<MachineType, MachineDef>.MainPropBlock.SetFloat(
            MachineVisuals<MachineType, MachineDef>.outlineOnPropID, 0.0f);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RunAnims(MachineAnimComponent anims, float dt, bool isAnimsOn) => 
        anims.AnimUpdateStreamed(ref commonData, ref this, dt, isAnimsOn);

    public StreamedParticles[] optionalStreamedParticles;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsTouchingOutput() => numEntries > 0;
}
