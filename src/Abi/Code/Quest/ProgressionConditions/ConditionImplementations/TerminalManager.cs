using UnityEngine;

public class TerminalManager : MonoBehaviour
{
    private static TerminalManager _il;

    public GenericWorldState LocalWorldModel = new GenericWorldState();
    public Sprite xSpr;

    public static TerminalManager IL
    {
        get
        {
            if (_il == null)
            {
                _il = new GameObject("TerminalManager").AddComponent<TerminalManager>();
            }
            return _il;
        }
    }

    public void Awake()
    {
        _il = this;
    }

    public Sprite GetXSpr()
    {
        return xSpr;
    }

    public void LogDatabankData(DatabankEntryData entry)
    {
        DatabankEntryData.EntryStateDictionary[entry.guid] = new DatabankEntryData.EntryState { state = DatabankEntryState.Unlocked, redacted = entry.redacted };
    }

    public void LogSignalData(NarrativeEntryData entry)
    {
        PlayerQuestSystem.instance.DialogueEntryPlayed(entry);
    }
}
