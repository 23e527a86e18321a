/*
 * Holds one save slot's quest progress as plain public fields: yes/no flags, sets of ids that
 * record each thing seen or done at least once, and id-to-count dictionaries. The type is marked
 * both for Unity serialization and for MessagePack with member names as keys, so renaming a field
 * changes its key in saved data.
 */
using System;
using System.Collections.Generic;
using MessagePack;
using UnityEngine;

[Serializable]
[MessagePackObject(true)]
public class QuestSlotData
{
    public bool hasLookedAround;
    public bool hasTriggeredAlternateDialogue;
    public bool hasNavigatedToolbarHorizontal;
    public bool hasNavigatedToolbarVertical;
    public bool hasInteractedWithResearchPedestal;
    public bool needsMoreCores;
    public HashSet<string> enteredTriggerZoneTags;
    public HashSet<int> dialogueEntriesPlayed;
    public HashSet<int> inspectedMachineInfos;
    public HashSet<int> usedTools;
    public HashSet<int> builtMachines;
    public HashSet<int> equippedItems;
    public HashSet<int> drillSuccesses;
    public HashSet<int> assemblerCrafted;
    public Dictionary<int, int> craftedFromRaw;
    public Dictionary<int, int> craftedCount;
    public Dictionary<int, int> craftingInitiatedCount;
    public HashSet<ResourceAmountPair.Serializable> threshedPlants;
    public HashSet<ResourceAmountPair.Serializable> grownPlants;
    /// <summary>
    /// For each machine type, the set of resource amounts deposited into it, kept as a list of
    /// key/value pairs rather than a dictionary.
    /// </summary>
    public List<KeyValuePairSerializable<MachineTypeEnum, HashSet<ResourceAmountPair.Serializable>>> resourceDepositedCount;
    public Dictionary<MachineTypeEnum, Vector3Int> lastBuiltMachines;

    [Serializable]
    [MessagePackObject(true)]
    public class KeyValuePairSerializable<K, V> where V : new()
    {
        public K key;
        public V value;

        /// <summary>
        /// The value is made with its parameterless constructor, which the new() constraint
        /// requires, so a new pair starts with an empty collection rather than null.
        /// </summary>
        public KeyValuePairSerializable(K key)
        {
            this.key = key;
            value = new V();
        }
    }
}
