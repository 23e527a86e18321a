/*
 * Performs one configured action when something interacts with an object: granting pickups,
 * toggling an object or animator, or queueing dialogue. Interact first checks an optional required
 * key item, then plays effects, runs the action and records the change in SaveState. The object
 * counts as interactable only while a type is assigned and it is active in the hierarchy.
 */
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

	public GenericMachineInstanceRef myMachineRef
	{
		// Always returns an invalid reference of type NONE.
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return new GenericMachineInstanceRef(GenericMachineInstanceRef.INVALID_ID, MachineTypeEnum.NONE, 0);
		}
	}

	public string interactButtonPromptOverride
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _interactButtonPromptOverride;
		}
	}

	public bool interactable
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _interactionType != InteractionType.Unassigned && gameObject.activeInHierarchy;
		}
	}

	public bool showHudPrompt
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return interactable;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Interact()
	{
		if (keyItemRequired != null && !GameState.instance.curKeyItems.Contains(keyItemRequired.uniqueId))
		{
			if (missingItemDialogue != null)
			{
				SaveState.instance.queuedDialogue.Add(missingItemDialogue.uniqueId);
			}
			return;
		}
		if (keyItemRequired != null && consumesKeyItem)
		{
			GameState.instance.curKeyItems.Remove(keyItemRequired.uniqueId);
		}
		if (_onInteractFX != null)
		{
			_onInteractFX.Play();
		}
		switch (_interactionType)
		{
			// Deactivating the object after marking it removed makes interactable false, so the
			// pickup cannot be collected again while it stays inactive.
			case InteractionType.Pickup:
				foreach (Reward reward in _rewards)
				{
					Player.instance.inventory.AddResources(reward.info, reward.quantity);
				}
				foreach (KeyItemData keyItem in keyItemsGranted)
				{
					GameState.instance.curKeyItems.Add(keyItem.uniqueId);
				}
				SaveState.instance.MarkInteractionRemoved(this);
				gameObject.SetActive(false);
				break;
			case InteractionType.ToggleObject:
				_toggleObject.SetActive(!_toggleObject.activeSelf);
				SaveState.instance.MarkInteractionToggled(this);
				break;
			case InteractionType.ToggleAnimator:
				_toggleAnimator.SetTrigger(_hashToggle);
				SaveState.instance.MarkInteractionToggled(this);
				break;
			// Only queues the dialogue id; nothing is toggled or marked in SaveState.
			case InteractionType.TriggerDialogue:
				SaveState.instance.queuedDialogue.Add(_dialogue.uniqueId);
				break;
		}
	}
}
