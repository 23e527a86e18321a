/*
 * Save payload holding regional narrative entries and a ship manager.
 */
using System.Collections.Generic;

public class SaveData
{
    public List<NarrativeEntryData> regionalEntries = new List<NarrativeEntryData>();

    public ShipManager shipManager = new ShipManager();
}
