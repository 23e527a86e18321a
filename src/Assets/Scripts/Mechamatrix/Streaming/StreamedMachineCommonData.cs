/*
 * Per-machine streaming data: instance ref, world matrix, property index, an on-state value, and
 * the streamed instance whose presence counts as visibility. Any on-state other than None counts
 * as on.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public struct StreamedMachineCommonData {
    public GenericMachineInstanceRef myInstanceRef;
    public Matrix4x4 worldMatrix;
    public int basePropertyIndex;
    public bool isHigh;
    public MachineIsOnState isOnState;
    public IStreamedMachineInstance streamedInstance;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsVisible() {
        return streamedInstance != null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetIsOn() {
        return isOnState != MachineIsOnState.None;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetIsOnState(MachineIsOnState newState) {
        isOnState = newState;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ToggleSpecificIsOnState(MachineIsOnState toggledStates) {
        // XOR flips only the given bits, so toggling the same value twice restores the original
        // state.
        isOnState ^= toggledStates;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ToggleOnOff(bool isOn) {
        isOnState = isOn ? MachineIsOnState.All : MachineIsOnState.None;
    }
}
