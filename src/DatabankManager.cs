/*
 * Lazily built cache of discovered databank entries grouped by category. Reading the accessor
 * rebuilds it from the game state whenever needsRefresh is set. Refresh sorts by category and then
 * within each category, and groups entries so that each category's list and the category order
 * follow that sort. Index lookups map a position inside a category back to the flat sorted list.
 * Collapse flags persist across refreshes.
 */
using System.Collections.Generic;

public class DatabankManager
{
    private static DatabankManager _databankinator;

    public static DatabankManager databankinator
    {
        get
        {
            if (_databankinator == null)
                _databankinator = new DatabankManager();
            if (_databankinator.needsRefresh)
                _databankinator.Refresh();
            return _databankinator;
        }
    }

    public Dictionary<DatabankCategoryData, List<DatabankEntryData>> discoveredEntries = new Dictionary<DatabankCategoryData, List<DatabankEntryData>>();
    public List<DatabankEntryData> sortedDiscoveredEntries = new List<DatabankEntryData>();
    public List<DatabankCategoryData> discoveredCategories = new List<DatabankCategoryData>();
    public List<DatabankCategoryData> orderedCatList = new List<DatabankCategoryData>();
    public Dictionary<DatabankCategoryData, bool> collapsedCategories = new Dictionary<DatabankCategoryData, bool>();
    public bool needsRefresh = true;

    public void Refresh()
    {
        needsRefresh = false;
        sortedDiscoveredEntries.Clear();
        sortedDiscoveredEntries.AddRange(GameState.instance.discoveredDatabankEntries);
        // Entries in the same category are compared directly; otherwise their categories are
        // compared, which keeps each category contiguous.
        sortedDiscoveredEntries.Sort((a, b) => a.category == b.category ? DatabankUI.CompareTo(a, b) : DatabankUI.CompareTo(a.category, b.category));

        discoveredEntries.Clear();
        discoveredCategories.Clear();
        orderedCatList.Clear();
        foreach (DatabankEntryData entry in sortedDiscoveredEntries)
        {
            if (!discoveredEntries.TryGetValue(entry.category, out List<DatabankEntryData> entries))
            {
                discoveredEntries[entry.category] = entries = new List<DatabankEntryData>();
                discoveredCategories.Add(entry.category);
                orderedCatList.Add(entry.category);
                // Collapse state survives refreshes, and only newly seen categories start at
                // false.
                if (!collapsedCategories.ContainsKey(entry.category))
                    collapsedCategories[entry.category] = false;
            }
            entries.Add(entry);
        }
    }

    public int GetDiscoveredEntryIndex(DatabankCategoryData cat, int entryIndex)
    {
        if (cat == null || !discoveredEntries.TryGetValue(cat, out List<DatabankEntryData> entries) || entryIndex < 0 || entryIndex >= entries.Count)
            return -1;
        // For example, if category B's entries sit at sorted positions 5 and 6, entryIndex 1
        // returns 6; out-of-range indexes return -1.
        return sortedDiscoveredEntries.IndexOf(entries[entryIndex]);
    }

    public int GetDiscoveredEntryIndex(DatabankCategoryData cat, DatabankEntryData entry)
    {
        if (cat == null || !discoveredEntries.TryGetValue(cat, out List<DatabankEntryData> entries))
            return -1;
        // An entry missing from the category makes IndexOf return -1, which the other overload
        // turns into -1.
        return GetDiscoveredEntryIndex(cat, entries.IndexOf(entry));
    }

    public void RemoveNewFlag(DatabankCategoryData cat)
    {
        // Marks every discovered entry of the category as read; an unknown category changes
        // nothing.
        if (discoveredEntries.TryGetValue(cat, out List<DatabankEntryData> entries))
            GameState.instance.readDatabankEntries.UnionWith(entries);
    }
}
