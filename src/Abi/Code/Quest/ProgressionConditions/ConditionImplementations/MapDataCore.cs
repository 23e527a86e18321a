/*
 * Holds one shared set of narrative entry data records.
 */
using System.Collections.Generic;

public class MapDataCore
{
    public static MapDataCore instance = new MapDataCore();

    public HashSet<NarrativeEntryData> signalData = new HashSet<NarrativeEntryData>();
}
