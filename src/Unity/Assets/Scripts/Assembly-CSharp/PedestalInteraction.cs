using System;
using System.Collections.Generic;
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
	public FMODAudioSource humLoop;

	[SerializeField]
	public FMODAudioSource interactSound;

	public Collider col;

	public bool interacted;

	[NonSerialized]
	public string registeredID;

	public static Dictionary<string, PedestalInteraction> registry;

	public GenericMachineInstanceRef myMachineRef => default(GenericMachineInstanceRef);

	public string interactButtonPromptOverride => null;

	public bool interactable => !interacted;

	public bool showHudPrompt => !interacted;

	public void Awake()
	{
		registeredID = transform.position.ToString();
		if (registry == null)
		{
			registry = new Dictionary<string, PedestalInteraction>();
		}
		registry[registeredID] = this;
	}

	public void Interact()
	{
		if (interacted)
		{
			return;
		}
		interactSound.Play();
		humLoop.Stop();
		SaveState.instance?.MarkFindableRecipeClaimed(this);
		PlayerQuestSystem.instance?.OnInteractWithResearchPedestal();
		TogglePickableState(false);
	}

	public void TogglePickableState(bool state)
	{
		interacted = !state;
	}
}
