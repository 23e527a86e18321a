using NaughtyAttributes;
using Rewired;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Rendering;
public class Interaction : MonoBehaviour, IInteractable
{
	public enum InteractionType
	{
		Unassigned,
		Pickup,
		ToggleObject,
		ToggleAnimator,
		TriggerDialogue
	}

	public static Dictionary<string, Interaction> registry;

	public string registeredID;

	[SerializeField]
	public InteractionType _interactionType;

	[SerializeField]
	public ParticleSystem _onInteractFX;

	[SerializeField]
	public FMODAudioSource _onInteractSound;

	[SerializeField]
	[ButtonPromptOverride]
	public string _interactButtonPromptOverride;

	[Header("Pickup")]
	[SerializeField]
	public List<Reward> _rewards;

	public List<KeyItemData> keyItemsGranted;

	[SerializeField]
	public bool _instanced;

	[Header("Toggle")]
	public bool usePermaToggle;

	[Tooltip("Turns an object on and off")]
	[SerializeField]
	public GameObject _toggleObject;

	[Tooltip("Sends the 'Toggle' trigger to the animator to switch states")]
	[SerializeField]
	public Animator _toggleAnimator;

	[Header("Dialogue")]
	[SerializeField]
	public NarrativeEntryData _dialogue;

	[SerializeField]
	public bool _onlyForInstigator;

	[Header("Quest System")]
	[QuestMarker]
	[SerializeField]
	public string questMarker;

	[Header("Required Key Item")]
	public KeyItemData keyItemRequired;

	public bool consumesKeyItem;

	public NarrativeEntryData missingItemDialogue;

	[Header("Audio")]
	[Tooltip("Executes Audio Triggers on Interaction")]
	[SerializeField]
	public AudioTriggerZone.AudioTrigger[] audioTriggers;

	public readonly int _hashToggle;
}
