/*
 * Lazily created lookup hub for quests, characters, drill and assembler stats, and seed mappings.
 * Creating it through instance takes the quest list from TutorialDefines and calls Init on each
 * quest. The TryFind methods search GameDefines or the local lists linearly by unique id and
 * return null on a miss, while FindAssemblerByResource adds a new entry instead, so it never
 * returns null.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataMapping : MonoBehaviour
{
    public static DataMapping _instance;

    public static DataMapping instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("DataMapping").AddComponent<DataMapping>();
                _instance.allQuests = TutorialDefines.instance.questData;
                // Init runs only when this getter creates the instance, not on later calls.
                _instance.allQuests.ForEach(quest => quest.Init());
            }
            return _instance;
        }
    }

    public List<QuestData> allQuests = new List<QuestData>();
    public List<CharacterData> characterDataList = new List<CharacterData>();
    public List<DrillStats> drills = new List<DrillStats>();
    public List<AssemblerStats> assemblers = new List<AssemblerStats>();
    public Dictionary<int, PlantMap> seedIdsToCoordinates = new Dictionary<int, PlantMap>();

    public ResourceInfo TryFindResource(int uniqueId)
    {
        return GameDefines.instance.resources.Find(resource => resource.uniqueId == uniqueId);
    }

    public ResourceInfo TryFindResourceForWorks(int uniqueId)
    {
        return TryFindResource(uniqueId);
    }

    public EquippableResourceInfo TryFindEquippableResource(int uniqueId)
    {
        // The as cast gives null both when no resource matches and when the match is not an
        // EquippableResourceInfo.
        return TryFindResource(uniqueId) as EquippableResourceInfo;
    }

    public ResourceInfo TryFindEquippableProduct(int uniqueId)
    {
        return TryFindEquippableResource(uniqueId);
    }

    public BuilderInfo TryFindMachineForWorks(int uniqueId)
    {
        return GameDefines.instance.buildableResources.Find(builder => builder.uniqueId == uniqueId);
    }

    public DrillStats TryFindDrillForWorks(int uniqueId)
    {
        return drills.Find(drill => drill.resource.uniqueId == uniqueId);
    }

    public AssemblerStats TryFindAssemblerForWorks(int uniqueId)
    {
        return assemblers.Find(assembler => assembler.resourceInfo.uniqueId == uniqueId);
    }

    public DrillStats FindDrillByResource(ResourceInfo resource)
    {
        return drills.Find(drill => drill.resource == resource);
    }

    public AssemblerStats FindAssemblerByResource(ResourceInfo resource)
    {
        AssemblerStats stats = assemblers.Find(assembler => assembler.resourceInfo == resource);
        if (stats == null)
        {
            // The first lookup for a resource creates stats with zero amounts and stores them, so
            // later lookups return that same object.
            stats = new AssemblerStats { resourceInfo = resource };
            assemblers.Add(stats);
        }
        return stats;
    }

    public List<DrillStats> FindDrillsOutputting(ResourceInfo resource)
    {
        // Returns a new list, empty when no drill outputs the resource.
        return drills.FindAll(drill => drill.resource == resource);
    }

    public struct PlantMap
    {
        public ResourceInfo product;
    }
}
