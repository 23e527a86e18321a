/*
 * List of narrative entries that skips any entry Contains already finds.
 */
using System.Collections.Generic;

public class LevelLogsList
{
    public List<NarrativeEntryData> entries = new List<NarrativeEntryData>();

    public void AddLogEntry(NarrativeEntryData entry)
    {
        if (!entries.Contains(entry))
        {
            entries.Add(entry);
        }
    }
}
