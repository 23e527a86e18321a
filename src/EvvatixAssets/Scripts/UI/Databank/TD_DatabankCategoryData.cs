/*
 * Describes a databank category asset placed in a parent tree, with runtime collapse state and
 * unlock progress. During play, collapse state lives in the static collapsedCategories list of
 * guids, which all categories share; in the editor the serialized _collapseChildren flag is used
 * instead. Progress counts entries in DatabankEntryData.ALL_ENTRIES whose category is this one, a
 * child or a grandchild, and reads their state from DatabankEntryData.EntryStateDictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DatabankCategoryData : UniqueIdScriptableObject
{
    [NonSerialized] public string title;
    public string titleHash;
    public DatabankCategoryData parent;
    public DatabankCategoryData nextCategory;
    public DatabankCategoryData prevCategory;
    public int orderNumber;
    
    
    [NaughtyAttributes.ReadOnly]
    public int totalEntriesInCategory = 0;

    public bool topCategory => parent == null;

    public bool _collapseChildren;

    /// <summary>
    /// Static, so one list is shared by every category; it holds the guids of those currently
    /// collapsed.
    /// </summary>
    public static readonly List<string> collapsedCategories = new List<string>();

    /// <summary>
    /// In play mode this is true only when this category's guid is in the shared list.
    /// </summary>
    public bool collapseChildren {
        get 
        {
            if (Application.isPlaying)
            {
                for (int i = 0; i < collapsedCategories.Count; i++)
                {
                    if (collapsedCategories[i] == guid)
                        return true;
                }
                return false;
            }
            else
                return _collapseChildren; // this is for handling editor preview of collapsed settings
        }
    }

    /// <summary>
    /// In play mode this is true unless this category's own guid has an Unlocked state. It indexes
    /// EntryStateDictionary directly, so a guid with no state there throws.
    /// </summary>
    public bool collapseMe
    {
        get
        {
            if (!Application.isPlaying)
                return false;
            
            if (DatabankEntryData.EntryStateDictionary[guid].state == DatabankEntryState.Unlocked)
                return false;

            return true;
        }
    }
    
    /// <summary>
    /// In play mode this toggles this guid in collapsedCategories, adding it at most once. It never
    /// changes the serialized _collapseChildren flag.
    /// </summary>
    public void ToggleCollapse()
    {
        if (collapseChildren)
        {
            for (int i = 0; i < collapsedCategories.Count; i++)
            {
                if (collapsedCategories[i] == guid)
                {
                    collapsedCategories.RemoveAt(i);
                    return;
                }
            }
        }
        else
        {
            if (!Application.isPlaying)
                return; // wait for game to start to do this.
            
            for (int i = 0; i < collapsedCategories.Count; i++)
            {
                if (collapsedCategories[i] == guid)
                    return;
            }
            collapsedCategories.Add(guid);
        }
    }

    /// <summary>
    /// Gives the percentage of entries up to two levels below this category that count as
    /// discovered, truncated to an int: 3 of 8 gives (int)37.5 = 37. It returns 0 in edit mode or
    /// when no entries match.
    /// </summary>
    public int percentUnlocked 
    {
        get 
        {
            if (!Application.isPlaying)
                return 0;

            var topParent = this;
            if (topParent.parent != null)
            {
                topParent = parent;
                while (topParent.parent != null)
                    topParent = topParent.parent;
            }
            
            var totalEntries = DatabankEntryData.ALL_ENTRIES.FindAll(e => e.category.guid == guid
                || e.category.parent != null && e.category.parent.guid == guid
                || e.category.parent != null && e.category.parent.parent != null && e.category.parent.parent.guid == guid);
            if (totalEntries.Count == 0)
                return 0;
            int percent = (int)(NumDiscoveredEntries() / (float)totalEntries.Count * 100f);
            return percent;
        }
    }
    

    public DatabankCategoryData() 
    {
    }

    /// <summary>
    /// Adds one here and in every ancestor, so a parent's total includes the entries of all its
    /// descendants.
    /// </summary>
    public void IncrementTotalEntries()
    {
        // increment here
        totalEntriesInCategory++;

        // increment parent
        if (parent != null)
	        parent.IncrementTotalEntries();
    }

    /// <summary>
    /// True for this category itself or for a direct child, matched by guid in the child case;
    /// grandchildren do not pass.
    /// </summary>
    public bool TopCategoryFilter(DatabankCategoryData cat)
    {
        if (cat == this || (cat.parent != null && cat.parent.guid == guid))
            return true;

        return false;
    }

    /// <summary>
    /// Counts entries in this category, its children and grandchildren whose recorded state is
    /// Unlocked or marked redacted. Each such entry must have a state in EntryStateDictionary, or
    /// the lookup throws.
    /// </summary>
    public int NumDiscoveredEntries()
    {
        int numFound = 0;
        
        // check all entries
        for (int i = 0; i < DatabankEntryData.ALL_ENTRIES.Count; i++)
        {
            DatabankEntryData entry = DatabankEntryData.ALL_ENTRIES[i];
            if (entry.category.guid == guid // entry is in this category
                || entry.category.parent != null && entry.category.parent.guid == guid // is in a child of this category
                || entry.category.parent != null && entry.category.parent.parent != null && entry.category.parent.parent.guid == guid) // is in a child of this category
            {
                DatabankEntryData.EntryState state = DatabankEntryData.EntryStateDictionary[entry.guid];
                if (state.state == DatabankEntryState.Unlocked || state.redacted)
                    numFound++;
            }
        }

        return numFound;
    }
}
