/*
 * Describes the voltage stepper machine type to the shared machine framework: it reports its type,
 * binds each new instance back to this definition and keeps idle audio apart from the on state. It
 * caches no update delegates and its streamed visuals step does nothing, so the behaviour shown
 * lives in the instance, whose SimUpdate copies the power connection into its on flag.
 */
using UnityEngine;

public class VoltageStepperDefinition : MachineDefinition<VoltageStepperInstance, VoltageStepperDefinition> {
    #region Settings

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public override bool ShouldTieIdleAudioWithIsOnState() { return false; }

    #endregion
    #region MachineDefinition Base
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public override MachineTypeEnum GetInstanceType() { return MachineTypeEnum.VoltageStepper; }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public override void InitInstance(ref VoltageStepperInstance newInstance) { newInstance.myDef = this; }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public override void CacheUpdateDelegates() {

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void UpdateStreamedVisuals(ref VoltageStepperInstance inst, ref StreamedMachineData<VoltageStepperInstance, VoltageStepperDefinition> streamedData, float dt) {
        
    }

    #endregion
}
