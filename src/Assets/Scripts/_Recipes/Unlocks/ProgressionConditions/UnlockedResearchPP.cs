/*
 * Builds maps from each existing unlock to whether it is active or discovered.
 */
using System.Collections.Generic;
using System.Linq;

public class UnlockedResearchPP
{
    public static UnlockedResearchPP instance = new UnlockedResearchPP();

    /// <summary>
    /// Rebuilt from TechTreeState on every read. Grouping keeps one entry per unlock, taking the
    /// first state, so ToDictionary cannot throw on duplicates.
    /// </summary>
    public Dictionary<Unlock, bool> unlocked => TechTreeState.instance.unlockStates
        .Where(state => state.exists && state.unlockRef != null)
        .GroupBy(state => state.unlockRef)
        .ToDictionary(group => group.Key, group => group.First().isActive);

    public Dictionary<Unlock, bool> discovered => TechTreeState.instance.unlockStates
        .Where(state => state.exists && state.unlockRef != null)
        .GroupBy(state => state.unlockRef)
        .ToDictionary(group => group.Key, group => group.First().isDiscovered);
}
