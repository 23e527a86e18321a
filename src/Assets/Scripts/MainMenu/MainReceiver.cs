/*
 * Interactable receiver that reads narrative entries from one static queue shared by every
 * receiver. NarrativeEntryData.PostId fills that queue, and interactable and the HUD prompt are
 * true while it has entries. Each Interact dequeues one entry, logs its short text, and sets the
 * waiting and blinking flags according to whether more entries remain.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class MainReceiver : MonoBehaviour, IInteractable
{
	/// <summary>
	/// Because the queue is static, an interaction on any receiver consumes the entry for all of
	/// them. It is null until the first PostId.
	/// </summary>
	public static Queue<NarrativeEntryData> queuedEntries;

	public static List<MainReceiver> allReceivers;

	public GenericMachineInstanceRef _myMachineRef;

	[Header("Light Objects")]
	[SerializeField]
	public UnityEngine.Light[] lights;

	[SerializeField]
	public Renderer lightRenderer;

	[Space(10f)]
	[SerializeField]
	public Material lightOff;

	[SerializeField]
	public Material lightYellow;

	[SerializeField]
	public Material lightOrange;

	[Space(10f)]
	[SerializeField]
	public float blinkDelay;

	[Header("Audio")]
	[SerializeField]
	public FMODAudioSource lightOnAudio;

	[SerializeField]
	public FMODAudioSource lightOffAudio;

	public bool awaitingCompletion;

	public bool currentlyBlinking;

	[Header("Temp Settings")]
	[SerializeField]
	public bool crossBiomeConnected;

	public GenericMachineInstanceRef myMachineRef { [MethodImpl(MethodImplOptions.NoInlining)] get { return _myMachineRef; } }

	public string interactButtonPromptOverride { [MethodImpl(MethodImplOptions.NoInlining)] get { return null; } }

	/// <summary>
	/// The null check is needed because the queue is only created by PostId.
	/// </summary>
	public bool interactable { [MethodImpl(MethodImplOptions.NoInlining)] get { return queuedEntries != null && queuedEntries.Count > 0; } }

	public bool showHudPrompt { [MethodImpl(MethodImplOptions.NoInlining)] get { return interactable; } }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Interact()
	{
		// This guard keeps Dequeue from throwing on a missing or empty queue.
		if (!interactable)
		{
			return;
		}
		NarrativeEntryData entry = queuedEntries.Dequeue();
		Debug.Log(entry.shortText);
		// Example: with two entries queued, the first Interact leaves one, so both flags become
		// true; the second leaves none and clears them.
		awaitingCompletion = queuedEntries.Count > 0;
		currentlyBlinking = awaitingCompletion;
	}
}
