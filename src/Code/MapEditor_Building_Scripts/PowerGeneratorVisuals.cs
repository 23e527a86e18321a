using FMODUnity;

public class PowerGeneratorVisuals : MachineVisuals<PowerGeneratorInstance, PowerGeneratorDefinition>, IInteractable
{
	public GenericMachineInstanceRef myMachineRef { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { throw null; } }

	public string interactButtonPromptOverride { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { throw null; } }

	public bool interactable { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { throw null; } }

	public bool showHudPrompt { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { throw null; } }

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Interact()
	{
		throw null;
	}
}
