/*
 * Scene-side interaction point for a power generator. It offers the crank prompt only when a
 * definition is assigned, that definition is crank-driven and the rendered instance reference is
 * still valid. Interact passes that typed reference to PowerGeneratorDefinition.ActivateCrank, and
 * the prompt shows exactly when interaction is allowed.
 */
using FMODUnity;

public class PowerGeneratorVisuals : MachineVisuals<PowerGeneratorInstance, PowerGeneratorDefinition>, IInteractable
{
	public GenericMachineInstanceRef myMachineRef { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return preRenderData.myInstRef.AsGeneric(); } }

	public string interactButtonPromptOverride { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return "CRANK"; } }

	public bool interactable { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return myDef != null && myDef.isCrankDriven && preRenderData.myInstRef.IsValid(); } }

	public bool showHudPrompt { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return interactable; } }

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Interact()
	{
		if (interactable)
		{
			PowerGeneratorDefinition.ActivateCrank(preRenderData.myInstRef);
		}
	}
}
