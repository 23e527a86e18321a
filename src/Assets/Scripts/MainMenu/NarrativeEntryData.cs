/*
 * Asset describing one narrative line: its texts, speaker, timing, conditions, and links to
 * further entries. PostId pushes the entry onto MainReceiver's static queue, creating the queue on
 * first use, and that queue is what makes receivers interactable. GetPingBadEvent returns the
 * voice-over key. The nested types give the condition record, the speaker and scanner enums, and a
 * struct comparer that compares and hashes Speaker values by their integer value.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;

public class NarrativeEntryData : UniqueIdScriptableObject
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public NarrativeEntryData()
	{
	}

	public string entry;

	[TextArea]
	public string shortText;

	[TextArea]
	public string shortTextPhonetic;

	[TextArea]
	public string longText;

	public NarrativeEntryData next;

	public NarrativeEntryData alt;

	public NarrativeEntryData noYamaAlt;

	public string shortTextVOKey;

	public NarrativeEntryData.Speaker speaker;

	public float durationOnScreen;

	public float delayBetweenEntries;

	[SerializeField]
	[TextArea]
	public string _lastProcessedTtsVO;

	public bool addToLogAfterFirstPlayback;

	public bool onlyPlayForInstigatingPlayer;

	[Space(10f)]
	public bool redacted;

	public bool repeatable;

	/// <summary>
	/// Starts as an empty array rather than null, so a new asset has zero conditions.
	/// </summary>
	public NarrativeEntryData.Condition[] conditions = new NarrativeEntryData.Condition[0];

	public NarrativeEntryData.ScannerState scannerState;

	public bool isAlternateText;

	public Sprite portrait;

	public bool receivesReverb;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PostId()
	{
		// The queue is created on the first post; until then, receivers treat the null queue as
		// empty.
		if (MainReceiver.queuedEntries == null)
		{
			MainReceiver.queuedEntries = new Queue<NarrativeEntryData>();
		}
		// No duplicate check is made, so posting the same entry twice queues it twice.
		MainReceiver.queuedEntries.Enqueue(this);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public string GetPingBadEvent()
	{
		return shortTextVOKey;
	}

	[System.Serializable]
	public class Condition
	{
		public bool conditional;

		public string flag;

		public int compareValue;
	}

	public enum ScannerState
	{
		NoScan
	}

	public enum Speaker
	{
		None,
		Yourself,
		System,
		Sparks,
		Paladin,
		SparksRadio,
		Cutscene,
		Unknown,
		TapwireA,
		TapwireB,
		EnvironmentalObject,
		Cutscene2,
		TapwirePlaybackSparks,
		TapwirePlaybackPaladin
	}

	public struct EnumComparerSpeaker : IEqualityComparer<NarrativeEntryData.Speaker>
	{
		public bool Equals(NarrativeEntryData.Speaker x, NarrativeEntryData.Speaker y)
		{
			return x == y;
		}

		public int GetHashCode(NarrativeEntryData.Speaker obj)
		{
			// The hash is the enum's integer value, so distinct speakers never share a hash.
			return (int)obj;
		}
	}
}
