/*
 * A pedestal the player can claim only once. Awake adds each instance to a static registry keyed
 * by registeredID, which falls back to the GameObject's name. When the pedestal is unclaimed,
 * Interact records the claim in SaveState, notifies the quest system if one exists, switches to
 * the claimed state and plays the interaction sound. TogglePickableState is the one method here
 * that sets interacted and shows or hides the unclaimed indicator, and both interactable and
 * showHudPrompt read that flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Serialization;

[RequireComponent(typeof(Collider))]
public partial class PedestalInteraction : MonoBehaviour, IInteractable
{
	[SerializeField]
	public GameObject recipeDisk;

	[SerializeField]
	public GameObject recipePedestal;

	[SerializeField]
	public GameObject uninteractedIndication;

	[SerializeField]
	public float animDuration;

	[Space(10f)]
	[SerializeField]
	public MeshRenderer pedestalMR;

	[SerializeField]
	public int pedestalGlowMatIndex;

	[SerializeField]
	public Material pedestalOffMat;

	[Space(10f)]
	[FormerlySerializedAs("humLoop")]
	[SerializeField]
	public AudioSource humLoopOld;

	[SerializeField]
	public SyncAudioSource humLoop;

	[SerializeField]
	public FMODAudioSource interactSound;

	public Collider col;

	public bool interacted;

	[NonSerialized]
	public string registeredID;

	/// <summary>
	/// Because the registry is static, its entries outlive scene loads, and a later Awake with the
	/// same ID replaces the earlier entry instead of throwing.
	/// </summary>
	public static Dictionary<string, PedestalInteraction> registry = new Dictionary<string, PedestalInteraction>();

	public GenericMachineInstanceRef myMachineRef { [MethodImpl(MethodImplOptions.NoInlining)] get { return default; } }
	public string interactButtonPromptOverride { [MethodImpl(MethodImplOptions.NoInlining)] get { return null; } }
	public bool interactable { [MethodImpl(MethodImplOptions.NoInlining)] get { return !interacted; } }
	public bool showHudPrompt { [MethodImpl(MethodImplOptions.NoInlining)] get { return !interacted; } }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
		// The field is NonSerialized, so it starts as null unless code sets it before Awake, and
		// ??= assigns the name only in that case.
		registeredID ??= gameObject.name;
		registry[registeredID] = this;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Interact()
	{
		// Once the pedestal is claimed, later calls do nothing.
		if (interacted)
		{
			return;
		}

		SaveState.instance.MarkFindableRecipeClaimed(this);
		// The null-conditional call skips the quest notification when no quest system instance
		// exists.
		PlayerQuestSystem.instance?.OnInteractWithResearchPedestal();
		TogglePickableState(false);
		interactSound.Play();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void TogglePickableState(bool state)
	{
		// The flag is inverted: a state of true means pickable, so Interact passes false to mark
		// the pedestal claimed.
		interacted = !state;
		// The indicator is optional and is skipped when it is not assigned.
		if (uninteractedIndication != null)
		{
			uninteractedIndication.SetActive(state);
		}
	}
}
