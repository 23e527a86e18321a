/*
 * Holds two maps from resource id to stack. Count and GetCurrentlyHeldResources both read only
 * returnStored, and the key collection returned is a live view that reflects later additions and
 * removals.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class ResourceProcessorState
{
    public Dictionary<int, ResourceStack> returnStored = new Dictionary<int, ResourceStack>();
    /// <summary>
    /// Neither member here reads this map.
    /// </summary>
    public Dictionary<int, ResourceStack> returnStoredMax = new Dictionary<int, ResourceStack>();

    public int Count
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return returnStored.Count; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerable<int> GetCurrentlyHeldResources()
    {
        return returnStored.Keys;
    }
}
