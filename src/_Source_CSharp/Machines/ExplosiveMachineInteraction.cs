/*
 * Lets the player arm an explosive: the prompt reads ARM, interaction is possible only while the
 * charge is powered, and Interact opens the explosive's UI unless it is already open.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class ExplosiveInteration : MonoBehaviour, IInteractable
{
	[SerializeField]
	public ExplosiveVisuals explosiveVisuals;
	public GenericMachineInstanceRef myMachineRefOverride;
	/// <summary>
	/// The override reference is what the power check reads.
	/// </summary>
	public GenericMachineInstanceRef myMachineRef { [MethodImpl(MethodImplOptions.NoInlining)] get { return myMachineRefOverride.AsGeneric(); } }
	public string interactButtonPromptOverride { [MethodImpl(MethodImplOptions.NoInlining)] get { return "ARM"; } }
	public bool interactable { [MethodImpl(MethodImplOptions.NoInlining)] get { return myMachineRef.GetPowerInfo().curPowerStatus == MachinePowerState.Powered; } }
	public bool showHudPrompt { [MethodImpl(MethodImplOptions.NoInlining)] get { return false; } }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Interact()
	{
		if (!explosiveVisuals.isUiOpen)
		{
			explosiveVisuals.ShowUi(true);
		}
	}
}
