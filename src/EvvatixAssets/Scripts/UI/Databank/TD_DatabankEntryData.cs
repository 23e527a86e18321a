/*
 * Describes one databank entry asset: text hashes, category, linked knowledge panel, reward
 * amounts and display order. The static EntryStateDictionary holds each entry's runtime unlock
 * state and redaction flag keyed by guid, and ALL_ENTRIES reads the full list from GameDefines.
 */
using System.Collections.Generic;
using UnityEngine;

public class DatabankEntryData : UniqueIdScriptableObject
{
    [System.NonSerialized] public string title;
    public string titleHash;
    public string link;
	[TextArea(5, 10)]
	[System.NonSerialized] public string longDescription;
	public string longDescriptionHash;
    public DatabankCategoryData category;
	public KnowledgePanelEntryData knowledgePanel;

	[Space(10)]
	public bool redacted;

	public static List<DatabankEntryData> ALL_ENTRIES => GameDefines.instance.databankEntries;

	public static Dictionary<string, EntryState> EntryStateDictionary = new Dictionary<string, EntryState>();

	public bool IsValid()
	{
		return true;
	}

	public struct EntryState
	{
		public DatabankEntryState state;
		public bool redacted;
	}

	public int nuggetsRewarded;
	public int moneyRewarded;
	public int orderNumber;
}
