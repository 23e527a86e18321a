/*
 * Unity component, reached through a lazily created shared instance, that unlocks databank
 * entries, passes signal entries to the quest system and returns its sprite.
 */
using UnityEngine;

public class TerminalManager : MonoBehaviour
{
    private static TerminalManager _instance;

    public GenericWorldState LocalWorldModel = new GenericWorldState();
    public Sprite xSpr;

    public static TerminalManager instance
    {
        get
        {
            // Unity's null check also treats a destroyed instance as null; AddComponent runs
            // Awake, which stores the new component.
            if (_instance == null)
            {
                _instance = new GameObject("TerminalManager").AddComponent<TerminalManager>();
            }
            return _instance;
        }
    }

    public void Awake()
    {
        _instance = this;
    }

    public Sprite GetXSpr()
    {
        return xSpr;
    }

    public void LogDatabankData(DatabankEntryData entry)
    {
        // Overwrites any earlier state and keeps the entry's redacted flag.
        DatabankEntryData.EntryStateDictionary[entry.guid] = new DatabankEntryData.EntryState { state = DatabankEntryState.Unlocked, redacted = entry.redacted };
    }

    public void LogSignalData(NarrativeEntryData entry)
    {
        PlayerQuestSystem.instance.DialogueEntryPlayed(entry);
    }
}
