/*
 * Input-to-output resource pairs, which RemapsToLookup turns into an id lookup.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ResourceRemapping
{
    public ResourceInfo input;
    public ResourceInfo output;

    public static Dictionary<int, int> RemapsToLookup(List<ResourceRemapping> remaps)
    {
        var lookup = new Dictionary<int, int>();
        // A null list gives an empty dictionary. A repeated input id keeps the last output,
        // because indexer assignment overwrites.
        if (remaps != null)
        {
            foreach (var remap in remaps)
            {
                lookup[remap.input.uniqueId] = remap.output.uniqueId;
            }
        }
        return lookup;
    }
}
