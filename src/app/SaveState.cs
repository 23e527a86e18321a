using System.Linq;
using System.Threading;
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using UnityEngine;
using System.Collections.Generic;
using Mirror;
using UnityEngine.SceneManagement;
using static LockNetworkActionCore;
using PropStreaming;
using MessagePack;
using MessagePack.Resolvers;

[Serializable]
[MessagePackObject(true)]
public class SaveState
{

    #region SAVE_META_CORE

    public const int TARGET_SAVE_FORMAT = 5;
    [NonSerialized]
    [IgnoreMember]
    public List<string> networkActions = null;

    [NonSerialized] [IgnoreMember]
    public int lastMPSaveTime = 0;
    public static List<CachedSaveData> cachedSaveFileData;

    public class CachedSaveData
    {
        public string fileName;
        public int playTime;
    }
    public static List<string> unusedSaveFileNames;

    [NonSerialized]
    [IgnoreMember]
    public List<SerializedHostAction> mpHostCommands = new List<SerializedHostAction>();

    [NonSerialized]
    [IgnoreMember]
    public List<SerializedClientInfo> mpClientCommands;

    [NonSerialized]
    [IgnoreMember]
    public string replaySaveName;

    [NonSerialized]
    [IgnoreMember]
    public SaveMetadata metadata = null;

    [NonSerialized]
    [IgnoreMember]
    public string lastSerializedValue = null;
    [NonSerialized]
    [IgnoreMember]
    public volatile uint lastSerializedTs = 0;

    public VoxelandSaveInfo voxeland;
    public List<PlayerSaveInfo> playerSaves;
    public QuestTrackingSaveInfo questTracking;
    public List<int> discoveredDatabankEntries;
    public List<int> readDatabankEntries;
    public List<SerializableVector3Int> logEntryTimeStamps;
    public List<int> queuedDialogue;
    public List<int> acknowledgedLogEntries;
    public List<int> acknowledgedUnlocks;
    public List<int> acknowledgedQuestTasks;
    public List<int> pinnedQuestTasks;
    public List<int> storedQuestTasks;
    public List<int> shownQuestTasks;
    public List<int> keyItems;
    public List<int> omniseekerDiscoveredFrequencies;
    public List<int> mainReceiverQueuedMessages;
    public List<SerializableVector3Int> recipeDefaults;
    public TechTreeSaveInfo techTree;
    public AppliedVoxelChanges voxelDigState;
    public List<BuildableSaveData> buildings;
    public int levelSeed;
    public string levelName;
    public uint machineIndexNum;

    [NonSerialized]
    [IgnoreMember]
    public float timeLevelStarted;
    public int startTick;
    public int quickAccessIndex;

    public static bool isLoading = false;
    public static volatile bool isSaving = false;
    public static bool saveNotify = false;
    public static bool isSuspending = false;
    public static bool testMode = false;
    public static int loadedSlot;
    public static string loadedTimestamp;
    public static int curSaveFormatVersion = 5;
    public static string BUILD_VERSION_INFO;

    [Serializable]
    [MessagePackObject(true)]
    public class SaveMetadata
    {
        public string build;
        public string version;
        public int saveFmt;
        public string time;
        public int playTime;
        public string mpActionsFile;
        public string worldName;
        public int slot;
        [NonSerialized] [IgnoreMember] public string fileName;
        [NonSerialized] [IgnoreMember] public string absolutePath;
        [NonSerialized] [IgnoreMember] public bool invalid;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CheckVersion()
        {
            if (regressionTest.returnAlways) return true;
            return (regressionTest.bypassVersionCheck || (build == SaveState.BUILD_VERSION_INFO && version == RFLib_DotNet_2018.VERSION_INFO));
        }

        [IgnoreMember]
        public bool IsEmpty => string.IsNullOrEmpty(fileName);

        [IgnoreMember]
        public bool mostRecent => !IsEmpty && fileName == GetMostRecentSave().fileName;

        [IgnoreMember]
        public Dictionary<string, string> replays
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var result = new Dictionary<string, string>();
                var replayPath = Path.ChangeExtension(absolutePath, ".lrvoxelandreplay");
                if (File.Exists(replayPath))
                {
                    result[replayPath] = Path.GetFileNameWithoutExtension(replayPath);
                }
                return result;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T LoadObjectFromFile<T>(string replayPath)
        {
            return MessagePackSerializer.Deserialize<T>(File.ReadAllBytes(replayPath));
        }
    }

    public static Dictionary<int, ResourceInfo> resDictionary;
    public static List<TransitDepotDefinition.BatchSaveData> pendingTransitBatches = new List<TransitDepotDefinition.BatchSaveData>();

    public static int currentPlayTime
    {
        [MethodImpl(MethodImplOptions.NoInlining)]

        get
        {
            return (int)(instance.startTick + Time.unscaledTime);
        }
    }

    public static SaveState current;

    public static SaveState instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]

        get
        {
            if (GameLoadIndicator.instance != null && GameLoadIndicator.instance.loadingActive == true)
                return current = GameLoadIndicator.instance.saveToLoad;
            else return current ??= new SaveState { metadata = new SaveMetadata { worldName = "" }, voxeland = new VoxelandSaveInfo { scannedItems = new List<InstanceLookup>() }, playerSaves = new List<PlayerSaveInfo>(), techTree = new TechTreeSaveInfo() };
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static SaveMetadata ReadSaveHeader(BinaryReader reader)
    {
        reader.Read7BitEncodedInt();
        var meta = MessagePackSerializer.Deserialize<SaveMetadata>(reader.ReadBytes(reader.Read7BitEncodedInt()));
        reader.ReadBytes(2);
        return meta;
    }

    #endregion

    #region DATA_CLASSES

    [Serializable]
    [MessagePackObject(false)]
    public struct BuildableSaveData
    {

        [Key(0)]
        public int buildType;

        [Key(1)]
        public SerializableVector3Int gridMin;

        [Key(2)]
        public SerializableVector3Int gridDim;

        [Key(3)]
        public uint uid;

        [Key(4)]
        public int _gridYaw;

        [IgnoreMember]
        public int gridYaw
        {
            [MethodImpl(MethodImplOptions.NoInlining)]

            get { return _gridYaw; }
            [MethodImpl(MethodImplOptions.NoInlining)]

            set { _gridYaw = value; }
        }

        [Key(5)]
        public List<InventorySaveInfo> inventories;

        [Key(6)]
        public string stateJson;

        [Key(7)]
        public bool damaged;

        [Key(8)]
        public int recipeInfo;

        [Key(9)]
        public int heldResourceId;

        [Key(10)]
        public byte[] genericData;

        [NonSerialized]    //runtime only
        [IgnoreMember]
        public GenericMachineInstanceRef machineRef;

        [NonSerialized]
        [IgnoreMember]
        public object extraData;

        [IgnoreMember]
        public List<IConvertible> specialData;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsValid()
        {
            return buildType != 0 && (gridMin.value.sqrMagnitude != 0 || gridDim.value.sqrMagnitude != 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            buildType = 0;
            gridMin = SerializableVector3Int.zero;
            gridDim = SerializableVector3Int.zero;
            _gridYaw = 0;
            inventories = null;
            stateJson = null;
            machineRef = default;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public void SaveInventories(in Inventory[] list)
        {
            inventories = new List<InventorySaveInfo>();
            foreach (var inv in list)
                inventories.Add(inv.WriteToSave());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public void LoadInventories(ref Inventory[] list)
        {
            for (int i = 0; i < list.Length && i < inventories.Count; i++)
                list[i].ReadFromSave(inventories[i]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetExtraData(object data)
        {
            extraData = data;
            stateJson = JsonUtility.ToJson(data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasExtraData()
        {
            return extraData != null || !string.IsNullOrEmpty(stateJson);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public T ConvertExtraData<T>()
        {
            return extraData is T data ? data : JsonUtility.FromJson<T>(stateJson);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetGridLocation(out Vector3Int gridPoint)
        {
            gridPoint = gridMin;
        }
    }

    [Serializable]
    public class TransitCableSaveData
    {
        public uint selfId;
        public uint nextCablePtOneId;
        public uint nextCablePtTwoId;
        public List<TransitCableDefinition.CableSpan> cableSpans = new List<TransitCableDefinition.CableSpan>();
        public List<TransitCableDefinition.ExtraCableSaveData> extraCableData = new List<TransitCableDefinition.ExtraCableSaveData>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PushValues(List<IConvertible> values)
        {
            values.Add(selfId);
            values.Add(nextCablePtOneId);
            values.Add(nextCablePtTwoId);
            values.Add(cableSpans.Count);
            foreach (var span in cableSpans)
                values.Add(span.cableId);
            values.Add(extraCableData.Count);
            foreach (var extra in extraCableData)
            {
                values.Add(extra.endPt1);
                values.Add(extra.endPt2);
                values.Add(extra.isEndPt1Front);
                values.Add(extra.isEndPt2Front);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadValuesFromActualTypes(List<IConvertible> values)
        {
            cableSpans.Clear();
            extraCableData.Clear();
            if (values == null || values.Count < 5)
                return;
            int i = 0;
            selfId = Convert.ToUInt32(values[i++]);
            nextCablePtOneId = Convert.ToUInt32(values[i++]);
            nextCablePtTwoId = Convert.ToUInt32(values[i++]);
            int spanCount = Convert.ToInt32(values[i++]);
            for (int s = 0; s < spanCount; s++)
                cableSpans.Add(new TransitCableDefinition.CableSpan { cableId = Convert.ToUInt32(values[i++]) });
            int extraCount = Convert.ToInt32(values[i++]);
            for (int e = 0; e < extraCount; e++)
            {
                extraCableData.Add(new TransitCableDefinition.ExtraCableSaveData
                {
                    endPt1 = Convert.ToUInt32(values[i++]),
                    endPt2 = Convert.ToUInt32(values[i++]),
                    isEndPt1Front = Convert.ToBoolean(values[i++]),
                    isEndPt2Front = Convert.ToBoolean(values[i++])
                });
            }
        }
    }

    [Serializable]
    [MessagePackObject(false)]
    public class InventorySaveInfo
    {
        [Key(0)]
        public List<ResourceStackSaveInfo> stacks;

        [Key(1)]
        public int count;

        [Key(2)]
        public int numConsolidatedSlots;

        [Key(3)]
        public Inventory.SlotSizeSettings slotSizeMode;

        [Key(4)]
        public int maxStackSize;

        [Key(5)]
        public List<int> customSlotOverrides;

        [Key(6)]
        public int[] itemCounts;

        [Key(7)]
        public int[] itemDatas;

        [Serializable]
        [MessagePackObject(false)]
        public class ResourceStackSaveInfo
        {
            [Key(0)]
            public int resourceID;

            [Key(1)]
            public int count;

            [MethodImpl(MethodImplOptions.NoInlining)]

            public override string ToString()
            {
                return SaveState.GetResInfoFromId(resourceID).ToString() + " x" + count;
            }
        }
    }

    [Serializable]
    public class SerializedHostAction
    {
        [NonSerialized]
        public NetworkAction action;

        public NetworkAction.NetworkActionType type;
        public string actionStr;
        public string networkID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return $"SerializedHostAction : {type} actionStr : {actionStr} networkID : {networkID} action : {action?.ToString() ?? "null"} ";
        }
    }

    [Serializable]
    public class SerializedClientInfo
    {
        [NonSerialized]
        public NetworkActionInfo info;
        public NetworkAction.NetworkActionType type;
        public string infoStr;
        public long tickReceived;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return $"SerializedClientInfo info : {infoStr}   type : {type}";
        }
    }

    [Serializable]
    [MessagePackObject(true)]
    public class CraftingSaveData
    {
        public List<QueuedCraftable> craftData;
        public List<QueuedCraftable.ResCount> expectedReturns;
        public List<QueuedCraftable.ResCount> onCancel;
        public List<int> craftedUniques;
        public List<int> discoveredRecipes;
    }

    public enum DetectionState
    {
        Undetected = 0,
        Detected = 1,
        Removed = 2,
    }

    public enum InteractionState
    {
        Undetected = 0,
        Removed = 1,
        Toggled = 2,
    }

    [Serializable]
    [MessagePackObject(true)]
    public class PlayerSaveInfo
    {
        public string id;
        public SerializableVector3 playerPos;
        public SerializableVector3 playerCamEuler;
        public List<int> autoEquippedResources;
        public InventorySaveInfo inventory;
        public CraftingSaveData crafting;
        public ToolbarSettingsData toolbar;
        public List<string> interactablesRemoved;
        public List<long> CraftedUniques;
        public List<SerializedStartingResource> startingResources;
    }

    [Serializable]
    [MessagePackObject(true)]
    public class QuestTrackingSaveInfo
    {
        public List<int> inProgressQuests;
        public List<int> finishedQuests;
        public List<string> enteredTriggerZoneTags;
        public bool hasLookedAround;
        public bool hasWalked;
        public bool hasSprinted;
        public bool hasJumped;
        public bool hasTriggeredAlternateDialogue;
        public bool hasNavigatedToolbarHorizontal;
        public bool hasNavigatedToolbarVertical;
        public bool hasInteractedWithResearchPedestal;
        public List<int> inspectedMachineInfos;
        public List<int> usedTools;
        public List<int> builtMachines;
        public bool hasMinedOreWithPickaxe;
        public List<SerializableVector3Int> questStartTimeStamps;
        public List<SerializableVector3Int> drillSuccesses;
        public List<SerializableVector3Int> assemblerCrafted;
        public List<SerializableVector3Int> threshedPlants;
        public List<SerializableVector3Int> grownPlants;
        public List<SerializableVector3Int> resourcesDepositedInMachines;
        public List<SerializableVector3Int> resourcesCraftInitiated;
        public List<SerializableVector3Int> resourcesCraftedFromRaw;
        public List<string> questMarkers;
        public List<int> dialogueEntriesPlayed;
        public float skyhookDistancetravelled;
        public float waterWheelGeneratedPower;
        public List<int> shownQuests;
        public Dictionary<string, int> lastAchievementProgressNotified;
        public HashSet<int> unstartedQuestData;
        public HashSet<int> activeQuestIds;
        public HashSet<int> completedQuestIds;
        public Dictionary<int, int> questStartTimestamps;
        public Dictionary<int, int> questFinishTimestamps;
        public QuestSlotData triggers = new QuestSlotData();
    }

    [Serializable]
    [MessagePackObject(false)]
    public class TechTreeSaveInfo
    {
        [Key(0)]
        public List<TechProgress> researchProgress;

        [Serializable]
        [MessagePackObject(false)]
        public class TechProgress
        {
            [Key(0)]
            public int techIndex;

            [Key(1)]
            public bool isResearched;

            [Key(2)]
            public bool isDiscovered;

            [Key(3)]
            public bool hasEverResearched;

            [Key(4)]
            public int scansProcessed;

            [Key(5)]
            public int variationScansProcessed;
        }

        [Key(1)]
        public TechTreeState.ResearchTier curTier;

        [Key(2)]
        public int freeCores;

        [Key(3)]
        public float freeCoresAssembling;

        [Key(4)]
        public float freeCoresMining;

        [Key(5)]
        public float freeCoresPowerOutput;

        [Key(6)]
        public float freeCoresSmelting;

        [Key(7)]
        public float freeCoresThreshing;

        [Key(8)]
        public List<int> totalResearchCores;

        [Key(9)]
        public List<int> usedResearchCores;

        [Key(10)]
        public TechTreeState.UnlockState[] unlockStates;

        [Key(11)]
        public int[] unlockStateInts;

        [Key(12)]
        public bool[] knownResourcesArray;

        [Key(13)]
        public bool[] knownRecipesArray;

        [IgnoreMember]
        public List<SchematicsRecipeData> newlyDiscoveredRecipes;

        [IgnoreMember]
        public HashSet<SchematicsSubHeader>[] knownRecipeHeaders;

        [Key(16)]
        public List<int> coreTechIndices;
    }

    [Serializable]
    [MessagePackObject(false)]
    public class ToolbarSaveInfo
    {
        [Key(0)]
        public List<int> assignments;

        [Key(1)]
        public List<int> assignmentsVariations;
    }

    [Serializable]
    [MessagePackObject(true)]
    public class ToolbarSettingsData
    {
        public const int MAX_CAPACITY = 10;
        public int selectedToolbar;
        public int secondaryToolbar;
        public int selectedToolbarSlot;
        public bool primaryToolbarSelected;
        public List<ToolbarSaveInfo> toolbars;
        public bool stowedItem;
        public bool primaryToolbarLocked;
        public bool secondaryToolbarLocked;
    }

    [Serializable]
    [MessagePackObject(true)]
    public class VoxelandSaveInfo
    {
        public List<ChunkData> chunkData;
        public List<InstanceLookup> destroyedProps;
        public Dictionary<string, InteractionState> interactedObjects;
        public List<InstanceLookup> scannedItems;
        public Dictionary<InstanceLookup, DetectionState> detectedItems;
        public List<string> foundRecipes;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BeginSave()
        {
            chunkData ??= new List<ChunkData>();
            destroyedProps ??= new List<InstanceLookup>();
            interactedObjects ??= new Dictionary<string, InteractionState>();
            scannedItems ??= new List<InstanceLookup>();
            detectedItems ??= new Dictionary<InstanceLookup, DetectionState>();
            foundRecipes ??= new List<string>();
        }

        [Serializable]
        [MessagePackObject(false)]
        public class ChunkData
        {
            [Key(0)]
            public int chunkId;

            [Key(1)]
            public List<uint> clearRanges;

            [Key(4)]
            public List<byte> modBytes;
        }
    }

    #endregion

    //////////////////
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkPropDestroyed(PropStreaming.InstanceLookup lookup)
    {
        if (GameManager.tutorialMode == false)
            voxeland.destroyedProps.TryAdd(lookup);

        if (PointOfView.instance?.currentPrimaryAction is LaserDrillInstance drill && drill.drill.fakeScan)
        {
            drill.drill.SendDrillFakeScanCode(lookup);
        }
        else if (PointOfView.instance?.currentPrimaryAction is LaserDrillInstance)
            questTracking.drillSuccesses.TryAdd(PlayerState.GetPlayerFeetPosition());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkInteractionRemoved(Interaction interaction)
    {
        if (!GameManager.isLoading && GameManager.tutorialMode == false)
            voxeland.interactedObjects[interaction.registeredID] = InteractionState.Removed;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkInteractionToggled(Interaction interaction)
    {
        if (!GameManager.isLoading && GameManager.tutorialMode == false) voxeland.interactedObjects[interaction.registeredID] = InteractionState.Toggled;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkItemScanned(in InstanceLookup lookup, in bool isRecipeFragment)
    {
        if (GameManager.tutorialMode != false) return;

        voxeland.scannedItems.TryAdd(lookup);
        if (isRecipeFragment)
            MarkRecipeFragmentDetected(lookup);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkRecipeFragmentDetected(in InstanceLookup lookup)
    {
        if (voxeland.detectedItems.ContainsKey(lookup))
        {
            if (voxeland.detectedItems[lookup] != SaveState.DetectionState.Detected)
            {
                voxeland.detectedItems[lookup] = SaveState.DetectionState.Detected;
            }
        }
        else
            voxeland.detectedItems.Add(lookup, SaveState.DetectionState.Detected);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkFindableRecipeClaimed(PedestalInteraction findableRecipeInteractable)
    {
        voxeland.foundRecipes.Add(findableRecipeInteractable.registeredID);
    }

    ////////////
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddFillAction(Vector3Int fillAction, int voxMatId)
    {
        string actionStr = LockNetworkActionCore.BuildFillActionString(fillAction, voxMatId);
        networkActions.Add(actionStr);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddDigAction(Vector3Int digAction)
    {
        string actionStr = LockNetworkActionCore.BuildDigActionString(digAction);
        networkActions.Add(actionStr);
    }

    #region SAVE_FILE_MANAGEMENT

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void HardUpdateCachedSaveData()
    {
        Debug.Log("FORCED METADATA SCAN");
        instance?.CheckForMPExport();
        cachedSaveFileData = new List<CachedSaveData>();
        var start = Time.realtimeSinceStartup;

        var saves = RodSerializer.DeserializeRodFormat(Application.persistentDataPath + "/cachedSaveFileData.rod", (r) => new CachedSaveData()
        {
            fileName = r.ReadString(),
            playTime = r.ReadInt32()
        });

        if (saves != null)
        {
            cachedSaveFileData = saves;
        }
        else
        {
            Debug.Log("COULDNT FIND METADATA CACHE FILE");
        }
        var duration = Time.realtimeSinceStartup - start;
        Debug.Log($"Scanning metadata took {duration}");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AddNewAutoSaveData(SaveMetadata metadata)
    {
        if (cachedSaveFileData == null)
            HardUpdateCachedSaveData();

        int index = cachedSaveFileData.FindIndex(obj => obj.fileName == metadata.fileName);
        if (index == -1)
            cachedSaveFileData.Add(new CachedSaveData { fileName = metadata.fileName, playTime = metadata.playTime });
        else
            cachedSaveFileData[index] = new CachedSaveData() { fileName = metadata.fileName, playTime = metadata.playTime };

        Dispatcher.Instance.Dispatch(() => RodSerializer.SerializeRodFormat(Application.persistentDataPath + "/cachedSaveFileData.rod", cachedSaveFileData, (w, val) =>
        {
            w.Write(val.fileName);
            w.Write(val.playTime);
        }));


    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetNewSaveFileName()
    {
        var newName = "/" + SaveState.GetTimestamp() + ".lrvoxelandsave";

        return newName;
    } 

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetUnusedSaveFileName()
    {


        if (unusedSaveFileNames == null)
        {
            Debug.Log("UNUSED NEEDS TO LOAD DATA");
            unusedSaveFileNames = new();
            HardUpdateCachedSaveData();
        }

        if (unusedSaveFileNames.Count > 0)
        {
            var nextName = unusedSaveFileNames[0];
            unusedSaveFileNames.RemoveAt(0);
            return nextName;
        }

        var newName = "/" + SaveState.GetTimestamp() + ".lrvoxelandsave";
        var newPath = Application.persistentDataPath + newName;
        File.Create(newPath).Dispose(); //create the file empty to trigger datapath recache
        return newName;
    } 

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetOldestRecyclableSaveFileName()
    {
        HardUpdateCachedSaveData();
        if (cachedSaveFileData.Count < 5)
        {
            return GetUnusedSaveFileName();
        }

        if (unusedSaveFileNames == null)
        {
            unusedSaveFileNames = new();
        }
        if (unusedSaveFileNames.Count > 0)
        {
            var nextName = unusedSaveFileNames[0];
            unusedSaveFileNames.RemoveAt(0);
            return nextName;
        }

        var my_cachedSaveFileData = cachedSaveFileData;
        my_cachedSaveFileData.Sort((a, b) => a.playTime - b.playTime);
        var targetSave = my_cachedSaveFileData[0].fileName;
        var targetSavePath = Application.persistentDataPath + targetSave;
        if (File.Exists(targetSavePath))
        {
            Debug.Log("Deleting file : " + targetSavePath);
            File.Delete(targetSavePath);
        } else
        {
            return GetUnusedSaveFileName();
        }

        return targetSave;
    } 

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AutoSave()
    {
        Debug.Log("AUTOSAVING AT : " + SaveState.GetTimestamp());
        instance.SaveToFile(GetNewSaveFileName());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool NeedsToAutoSave()
    {
        if (!ReplayNetworkStats.CheckEligibility()) return false;
        if (GameManager.tutorialMode) return false;
        if (GameManager.isLoading == true) return false;
        if (isSuspending == false) return false;
        var currentTick = (int)Time.unscaledTime;
        if (NetworkActionManager.CheckRecentHistory() || (currentTick - lastMPSaveTime > 60))
        {
            lastMPSaveTime = currentTick;
            return true;
        }
        return false;
    }

    public static int nextSlotNumber;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int NextSaveSlotNumber()
    {
        HardUpdateCachedSaveData();
        var lookup = PopulateMetaData(GetMatchingReplays(Application.persistentDataPath))
            .Select(x => x.slot).ToList()
            .Distinct().ToList();
        lookup.Add(1);
        return lookup.Max() + 1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void BlockingSave(string path, SaveState saveState)
    {
        RodSerializer.SerializeRodFormat(path, saveState, (w, val) =>
        {
            w.Write(true);

            w.Write7BitEncodedInt(saveState.metadata.ToString().Length);
            var meta = MessagePackSerializer.Serialize(saveState.metadata);
            w.Write7BitEncodedInt(meta.Length);
            w.Write(meta);
            w.Write((byte)0);
            w.Write((byte)0);

            w.Write(MessagePackSerializer.Serialize(saveState));
        });
    }

    #endregion

    //get a list of all metadata from a list of paths
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<SaveMetadata> PopulateMetaData(List<string> saveFileList)
    {
        var metadataHash = new HashSet<SaveMetadata>();

        foreach (string file in saveFileList)
        {
            var metadata = RodSerializer.DeserializeRodFormat(file, (stream) =>
            {
                stream.binaryReader.ReadByte();
                var meta = ReadSaveHeader(stream.binaryReader);
                stream.binaryReader.ReadToEnd();
                meta.fileName = file;
                meta.absolutePath = file;
                return meta;
            });

            if (metadata != null && metadata.Count > 0)
                metadataHash.Add(metadata[0]);
        }

        var metadataList = metadataHash.ToList();
        //this is pretty important - sort ascending by replay_slot
        metadataList.Sort((a, b) =>
        {
            if (a.slot != b.slot)
                return a.slot - b.slot;
            else
                return -1 * (a.absolutePath.ToString().CompareTo(b.absolutePath.ToString()));
        });
        return metadataList;

    }

    //get the list of all unique worlds
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> GetAllWorlds()
    {
        if (worldToSlot == null) GetAllSaves();
        return worldToSlot.Keys.ToList();
    }
    public static Dictionary<string, int> worldToSlot;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<int> GetSlotList()
    {
        if (worldToSlot == null) GetAllSaves();
        return worldToSlot.Values.ToList();
    }

    public static Dictionary<int, List<SaveMetadata>> savesInSlot;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<SaveMetadata> GetSavesInSlot(int slot)
    {
        if (savesInSlot == null) GetAllSaves();
        return savesInSlot[slot];
    }

    public static int currentSlot;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetSlotTimestamp(int slot)
    {
        var saves = PopulateMetaData(GetMatchingReplays(Application.persistentDataPath)).Where(x => !x.invalid && x.slot == slot).ToList();
        return saves.Count > 0 ? saves[0].time : null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<SaveMetadata> GetAllSaves(string world = null)
    {
        HardUpdateCachedSaveData();
        var all = PopulateMetaData(GetMatchingReplays(Application.persistentDataPath)).Where(x => !x.invalid);

        worldToSlot = all.Where(x => x.worldName != null).GroupBy(x => x.worldName).ToDictionary(x => x.Key, x => x.First().slot);
        savesInSlot = all.GroupBy(x => x.slot, (k, v) => new KeyValuePair<int, List<SaveMetadata>>(k, v.ToList())).ToDictionary(x => x.Key, x => x.Value);

        if (world != null)
            return worldToSlot.TryGetValue(world, out var worldSlot) ? savesInSlot[worldSlot] : new List<SaveMetadata>();
        else
            return savesInSlot.GetValueOrDefault(currentSlot) ?? new List<SaveMetadata>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]

    //get all save files below the root directory
    public static List<string> GetMatchingReplays(string root)
    {
        List<string> replayList = new ();
        try
        {
            var fileList = Directory.GetFiles(root, "*.lrvoxelandsave", SearchOption.AllDirectories);
            if (fileList.Length > 0)
            {
                replayList.AddRange(fileList);
            }

        }
        catch (DirectoryNotFoundException)
        {
            return new List<string>();
        }

        return replayList;

    }

    //this will occur asynchronously
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static SaveMetadata QuickSave(string targetSaveFile = null)
    {
        var lock_targetSaveFile = targetSaveFile;
        if (lock_targetSaveFile == null || lock_targetSaveFile.StartsWith(Application.persistentDataPath) == false)
        {
            lock_targetSaveFile = GetTimestamp();
            if ((lock_targetSaveFile == null || lock_targetSaveFile.StartsWith(Application.persistentDataPath) == false) && SceneManager.GetActiveScene().name == "MyWorld")
            {
                ToastMessageWindow.instance.Popup("WARNING", "SAVE OP FAIL : " + lock_targetSaveFile);
            }
            return null; //avoid saving outside the persistent data path
        }

        instance.SaveToFile(lock_targetSaveFile, false);
        return instance.metadata;
    }

    #region LOAD_SAVE_METHODS

    [MethodImpl(MethodImplOptions.NoInlining)]

    //load index of a fixed pool of save files
    public static bool QuickLoadFixedSlot(int index)
    {
        var loadPath = "/quickSaveData" + index + ".dat";
        if (instance != default && File.Exists(Application.persistentDataPath + loadPath))
        {
            SaveState.LoadFileData(loadPath);
            return true;
        }

        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void QuickLoadMostRecent()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]

    public static SaveMetadata GetMostRecentSave()
    {
        var saves = GetAllSaves();
        var mostRecent = saves[0];

        return mostRecent;
    }

    #endregion

#if UNITY_EDITOR
    [UnityEditor.InitializeOnEnterPlayMode]
#endif
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RegisterSerializer()
    {
        _normalOptions = MessagePackSerializerOptions.Standard.WithResolver(
            CompositeResolver.Create(
                StaticCompositeResolver.Instance,
                ContractlessStandardResolver.Instance,
                StaticHintResolver.Instance,
                GeneratedResolver.Instance));

        _lz4Options = _normalOptions.WithCompression(MessagePackCompression.Lz4BlockArray);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static SaveState()
    {
        RegisterSerializer();
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        QualitySettings.antiAliasing = 0;

        var a_unityCloudBuildManifestJson = UnityEngine.Resources.Load("UnityCloudBuildManifest", typeof(TextAsset)) as TextAsset;
        if (a_unityCloudBuildManifestJson)
        {
            var dict = (Dictionary<string, object>)MiniJSON.Json.Deserialize(a_unityCloudBuildManifestJson.text);
            BUILD_VERSION_INFO = dict["scmCommitId"] as string;
        }

        BUILD_VERSION_INFO = "HARDSET_DEV_BUILD";
    }

    public static Dictionary<int, DatabankEntryData> databankEntryDict;
    public static Dictionary<int, NarrativeEntryData> narrativeEntryDict;
    public static Dictionary<int, QuestData> questDataDict;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetIdForResInfo(ResourceInfo info)
    {
        if (resDictionary == null)
        {
            Debug.Log("initializing res dictionary");
            resDictionary = new Dictionary<int, ResourceInfo>();
        }

        info.smallHash = info.GetHashCode();  //handle hash collisions in deserialization

        if (Application.isPlayer)           //cursed, but fine
        {
            if (resDictionary.ContainsKey(info.smallHash))
            {
                foreach (var kvp in resDictionary)
                {
                    if (kvp.Value.ToString().Equals(info.mixedHash))
                    {
                        return kvp.Key;
                    }
                }
            }
            //possible fix for old data with incomplete hashing

            var hackyFix = info;

            foreach (var kvp in resDictionary)
            {
                if (kvp.Value.ToString() == hackyFix.ToString())
                {
                    return kvp.Key;
                }
            }
        }

        return info.uniqueId;
    } 

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetIdForVoxMat(VoxelMaterial info)
    {
        if (VoxelTerrain.instance == null)
        {
            return info.GetHashCode();
        }
        if (resDictionary == null)
        {
            Debug.Log("initializing res dictionary");
            resDictionary = new Dictionary<int, ResourceInfo>();

            for(int i = 0; i < VoxelTerrain.instance.voxelMaterials.Length; i++)
            {
                resDictionary.Add(VoxelTerrain.instance.voxelMaterials[i].GetHashCode(), VoxelTerrain.instance.voxelMaterials[i]);
            }
        }

        info.smallHash = info.GetHashCode();  //handle hash collisions in deserialization

        if (Application.isPlayer)           //cursed, but fine
        {
            if (resDictionary.ContainsKey(info.smallHash))
            {
                var res = (VoxelMaterial)resDictionary[info.smallHash];
                var resKey = info.smallHash;
                if (res.name.Equals(info.mixedHash))      //possibly redundant check
                {
                    return resKey;
                }
                else
                {
                    foreach(VoxelMaterial mat in VoxelTerrain.instance.voxelMaterials)
                    {
                        if (mat.name.Equals(info.mixedHash))
                        {
                            return mat.GetHashCode();
                        }
                    }
                }
            }
            //possible fix for old data with incomplete hashing

            var hackyFix = info.name;

            foreach (VoxelMaterial mat in VoxelTerrain.instance.voxelMaterials)
            {
                if (mat.name.Equals(hackyFix))
                {
                    return mat.GetHashCode();
                }
            }
        }

        return info.GetHashCode();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static ResourceInfo GetResInfoFromId(int resourceIndex)
    {
        //works around the resource dictionary not being populated
        if (resDictionary == null) resDictionary = new Dictionary<int, ResourceInfo>();
        if (resDictionary.ContainsKey(resourceIndex) == false)
        {
            ResourceInfo resource;
            if (VoxelTerrain.voxelMaterialDictionary.TryGetValue(resourceIndex, out resource) == true) return resource;

            var res = (item: GameData.instance.resourceDict.GetValueOrDefault(resourceIndex), machine: GameDefines.instance.buildableResources.Find(b => b.uniqueId == resourceIndex));
            if (res.item != null)
            {
                resDictionary.Add(resourceIndex, res.item);
                return res.item;
            }
            else if (res.machine != null)
            {
                resDictionary.Add(resourceIndex, res.machine);
                return res.machine;
            }
        }
        return resDictionary.GetValueOrDefault(resourceIndex);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]

    public static QuestData GetQuestFromId(int questID)
    {
        return questDataDict[questID];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetIdForDatabankEntry(DatabankEntryData narrativeEntry)
    {
        return narrativeEntry.uniqueId;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static DatabankEntryData GetDatabankEntryFromId(int entryIndex)
    {
        return databankEntryDict[entryIndex];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static NarrativeEntryData GetNarrativeEntryFromId(int entryIndex)
    {
        return narrativeEntryDict[entryIndex];
    }

    #region UTIL_FUNC

    [MethodImpl(MethodImplOptions.NoInlining)]

    public static string GetTimestamp()
    {
        return System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
    }

    public static MessagePackSerializerOptions _normalOptions;
    public static MessagePackSerializerOptions _lz4Options;

    public static MessagePackSerializerOptions normalOptions { [MethodImpl(MethodImplOptions.NoInlining)] get { return _normalOptions; } }
    public static MessagePackSerializerOptions lz4Options { [MethodImpl(MethodImplOptions.NoInlining)] get { return _lz4Options; } }


    [MethodImpl(MethodImplOptions.NoInlining)]



    public static string GetBuildVersionInfo()
    {
        if (SystemInfo.operatingSystemFamily != OperatingSystemFamily.Windows)
        {
            return "MAC OS";
        }

        return "DEV BUILD";
    }

    #endregion

    

    #region MAIN_SAVE_FILE_FLOW

    [MethodImpl(MethodImplOptions.NoInlining)]


    public bool HasValidReplayData()
    {
        return networkActions != null && (
            networkActions.Count > 1 ||
            (networkActions.Count == 1 && (networkActions[0].StartsWith("setseed") || networkActions[0].StartsWith("version")))
            );
    }

    [MethodImpl(MethodImplOptions.NoInlining)]


    public bool HasValidClientReplay()
    {
        return mpClientCommands != null && (
            mpClientCommands.Count > 1 ||
            (mpClientCommands.Count == 1 && (mpClientCommands[0].infoStr.StartsWith("setseed") || mpClientCommands[0].infoStr.StartsWith("version")))
            );
    }

    [MethodImpl(MethodImplOptions.NoInlining)]

    public void ValidateWorldName()
    {
        if (metadata.worldName != null && metadata.worldName.Length > 0) return;
        if (SceneManager.GetActiveScene().name == "MyWorld")
        {
            metadata.worldName = ("W" + LocalSettings.GetNewHighestUploadSlot());
            LocalSettings.SaveSettingsToFile();
        }
    }

    //just do these things somewhere in the call chain before actually saving as data
    [MethodImpl(MethodImplOptions.NoInlining)]

    public void PrepSave()
    {
        metadata.saveFmt = curSaveFormatVersion;
        metadata.time = GetTimestamp();

        var declaredName = LocalSettings.WORLD_+UploadGames.playerId;
        LocalSettings.instance.RefreshAllSettings();
        if (metadata.worldName.Contains(declaredName) || metadata.worldName.Contains(LocalSettings.instance.playerId_cached) || metadata.worldName.Contains(LocalSettings.instance.playerId))
        {
            metadata.worldName = declaredName;
        }

        if (!GetPlayerSaveInfo(PlayerState.instance.netId.ToString(), out _))
        {
            CreateNewPlayerSave(PlayerState.instance.netId.ToString());
        }

        foreach (var playerInfo in this.playerSaves)
        {
            if (LocalSettings.instance.enableAnonymousMP && playerInfo.id.First() == '6' && GameManager.isLoading)
            {
                continue;
            }

            if (playerInfo.id != PlayerState.instance.netId.ToString())
            {
                continue;
            }

            if (NetworkServer.active)
            {
                PlayerState.AuthorityInventory.Sync();
                playerInfo.inventory = PlayerState.AuthorityInventory.Instance.SaveToInfoList();
            }
            else
            {
                playerInfo.inventory = null;
            }
            //mark the current player pos in everything that needs saving
            var myPlayerObj = PlayerState.instance;
            var myPlayerState = myPlayerObj.gameObject.GetComponent<PlayerState>();
            playerInfo.playerPos = myPlayerState.lastPos;
            playerInfo.playerCamEuler = myPlayerState.lastCamRot;
            playerInfo.autoEquippedResources = myPlayerState.autoEquippedResources.Select(r => SaveState.GetIdForResInfo(r)).ToList();
            playerInfo.toolbar = ToolbarWindow.SaveToolbarData(myPlayerState.toolbarWindow);
        }

        voxeland.BeginSave();

        TechTreeState.instance.WriteSaveState(techTree);
        PlayerQuestSystem.instance.SaveQuestState(questTracking = new QuestTrackingSaveInfo());
        discoveredDatabankEntries = GameState.instance.discoveredDatabankEntries.Select(GetIdForDatabankEntry).ToList();
        readDatabankEntries = GameState.instance.readDatabankEntries.Select(GetIdForDatabankEntry).ToList();

        buildings = new List<BuildableSaveData>();
        foreach (var machineList in MachineManager.instance.typeBasedLists)
        {
            machineList?.SaveAll(this);
        }

        quickAccessIndex = QuickAccessArea.instance._selectedIndex;
        startTick = (int)(Time.unscaledTime - timeLevelStarted);

        replaySaveName = null;
        if (mpHostCommands != null && mpHostCommands.Count > 1)
        {
            RodSerializer.SerializeRodFormat<SerializedHostAction>(Application.persistentDataPath + metadata.mpActionsFile, mpHostCommands, (w, val) =>
            {
                w.Write(MessagePackSerializer.Serialize(val));
            });
            replaySaveName = metadata.mpActionsFile;
        }

        saveNotify = true;
    }


    [MethodImpl(MethodImplOptions.NoInlining)]

    public bool GetPlayerSaveInfo(string networkId, out PlayerSaveInfo mySave)
    {
        var mySaveIndex = playerSaves.FindIndex(save => save.id.Equals(networkId));

        if (mySaveIndex >= 0)
        {
            mySave = playerSaves[mySaveIndex];
            return true;
        }

        mySave = null;
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]

    public Dictionary<string, SaveState.InventorySaveInfo> GetAllPlayerInventories()
    {
        Dictionary<string, SaveState.InventorySaveInfo> inventories = new Dictionary<string, SaveState.InventorySaveInfo>();

        foreach (var save in playerSaves)
        {
            inventories.Add(save.id, save.inventory);
        }

        return inventories;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]

    public SaveState.InventorySaveInfo.ResourceStackSaveInfo TakeFromInventory(string id, int index)
    {
        var infoResult = playerSaves.FindIndex(x => x.id == id);
        if (infoResult < 0) return null;
        var info = playerSaves[infoResult];
        var stackRes = info.inventory.stacks[index];

        info.inventory.stacks.RemoveAt(index);

        return stackRes;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]

    public void OnLoad()
    {
        ValidateWorldName();
        HardUpdateCachedSaveData();  //regen cached data on load as well
        regressionTest.runTest = false;

        metadata.playTime = 0;
        startTick = 0;
        timeLevelStarted = Time.unscaledTime;

        bool begin = true;
        while (playerSaves.Count != 0)
        {
            if (playerSaves[0].id == PlayerState.instance.netId.ToString() || NetworkServer.connections.ContainsKey(int.Parse(playerSaves[0].id)))
            {
                begin = false;
                break;
            }
            else
            {
                playerSaves.RemoveAt(0);
            }
        }

        if (PlayerState.instance != default && begin == false)
        {

            var save = playerSaves?.FirstOrDefault(s => s.id.Equals(PlayerState.instance.netId.ToString()));

            var playerState = PlayerState.instance.GetComponent<PlayerState>();
            playerState.autoEquippedResources.Clear();
            if (save?.autoEquippedResources != null)
            {
                foreach (var resourceID in save.autoEquippedResources)
                {
                    var resource = SaveState.GetResInfoFromId(resourceID);
                    playerState.autoEquippedResources.Add(resource);
                }
            }

            if (save?.inventory != null)
                Player.instance.inventory.ReadFromSave(save);
            if (save != null)
                ToolbarWindow.LoadToolbarData(playerState.toolbarWindow, save.toolbar);
            QuickAccessArea.instance.SelectButton(quickAccessIndex);
        }

        GameState.instance.discoveredDatabankEntries.UnionWith(discoveredDatabankEntries.Select(GetDatabankEntryFromId));
        GameState.instance.readDatabankEntries.UnionWith(readDatabankEntries.Select(GetDatabankEntryFromId));

        TransitManager.LoadAllFromSave(this);

        TransitDepotDefinition.batchIDCounter = 0;
        foreach (var batch in pendingTransitBatches)
        {
            TransitDepotDefinition.BatchSaveData.Serialize(batch);
        }
        TransitDepotDefinition.batchIDCounter = pendingTransitBatches.Count;

        regressionTest.OnDoneScanning();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]

    public PlayerSaveInfo CreateNewPlayerSave(string netId)
    {
        var playerSave = new SaveState.PlayerSaveInfo { id = netId, inventory = new SaveState.InventorySaveInfo() };
        playerSave.playerPos = new Vector3(-0.521000028f, 27.2899891f, -29.7650242f);
        playerSave.playerCamEuler = new Vector3(-0.5f, -11f, 0f);
        playerSaves.Add(playerSave);
        return playerSave;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ValidateMetadata(string filePath, ref SaveMetadata metadata)
    {
        if (metadata == null) return;
        var myFileName = Path.GetFileName(filePath);

        try
        {
            if (metadata.fileName != myFileName)
            {
                metadata.fileName = myFileName;
                HardUpdateCachedSaveData();
            }
        } catch (System.Exception) { return; }

        MyDebug.Log("Checking metadata version");
        if (metadata != null && metadata.build == BUILD_VERSION_INFO && metadata.version == RFLib_DotNet_2018.VERSION_INFO)
        {
            return;
        }

        HardUpdateCachedSaveData();

        if (metadata.build != BUILD_VERSION_INFO || metadata.version != RFLib_DotNet_2018.VERSION_INFO)
        {
            Debug.Log("Metadata invalid " + filePath);
            metadata.invalid = true;
        }

        var saveFmtVersion = metadata.saveFmt;
        if (saveFmtVersion >= 5 && saveFmtVersion <= curSaveFormatVersion)
        {
            
        } else
        {
            Debug.Log("Invalid save state format");
            metadata.invalid = true;
        }

        RodSerializer.SerializeRodFormat(filePath, metadata, (w, val) =>
        {
            w.Write(true);
            var data = MessagePackSerializer.Serialize(val);
            w.Write7BitEncodedInt(data.Length);
            w.Write(data);
        }, true);
        HardUpdateCachedSaveData();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]

    public void ValidateSaveData(string filePath)
    {
        Debug.Log("Validating save data " + filePath);

        if (Application.persistentDataPath + metadata.mpActionsFile != null && File.Exists(Application.persistentDataPath + metadata.mpActionsFile))
        {
            File.Delete(Application.persistentDataPath + metadata.mpActionsFile);
        }

        ValidateMetadata(filePath, ref metadata);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]

    public void UnregisterPropsOnLoad()
    {
        foreach (var chunk in voxeland.destroyedProps)
        {
            PropGridPainter.UnregisterPropInDefaultPrefab(chunk, false);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]

    public void ProcessInteractionsOnLoad(List<string> interactablesToRemove)
    {
        foreach (var element in voxeland.interactedObjects)
        {
            if (element.Value == InteractionState.Removed)
            {
                if (string.IsNullOrEmpty(element.Key) == false && element.Key.Split(' ').Length >= 7 && int.TryParse(element.Key.Split(' ')[0], out _))
                {
                    var coordArray = element.Key.Split(' ');
                    PropGridPainter.UnregisterPropInDefaultPrefab(new Vector3Int(int.Parse(coordArray[0]), int.Parse(coordArray[1]), int.Parse(coordArray[2])), new Vector3Int(int.Parse(coordArray[3]), int.Parse(coordArray[4]), int.Parse(coordArray[5])), byte.Parse(coordArray[6]), true);
                    continue;
                }
                
                interactablesToRemove.Add(element.Key);
            }
        }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]

    public void UpdateScannableStatesOnLoad()
    {
        foreach (var key in voxeland.scannedItems)
        {
            StreamableAssets.Instance.scannableInstances.Add(key);
            ScannableFragment scanComponent;
            if (GameManager.scanLookup.TryGetValue(key, out scanComponent) == true)
            {
                scanComponent.SetMarkedScanned();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]

    public void UpdateDetectionStatesOnLoad()
    {
        foreach (var detectInfo in voxeland.detectedItems)
        {
            ScannableFragment value;
            if (GameManager.scanLookup.TryGetValue(detectInfo.Key, out value) == true)
            {
                if (detectInfo.Value == SaveState.DetectionState.Detected)
                {
                    value.TryDetect();
                }
                else if (detectInfo.Value == SaveState.DetectionState.Removed)
                {
                    value.TryRemoveDetection();
                }
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]

    public void GenerateBuildingsOnLoad()
    {
        BuildingWithInventory emergencyFixList = null;
        for (int i = 0; i < buildings.Count; i++)
        {
            var building = buildings[i];
            try
            {
                var pos = new Vector3Int(building.gridMin.value.x, building.gridMin.value.y, building.gridMin.value.z);
                var machineRef = BuildingManager.instance.ManuallyBuildSavedConstructable(building.buildType, pos, building._gridYaw);
                var inventory = new BuildingWithInventory(machineRef, building);
                emergencyFixList = inventory;
                if (inventory != null)
                {
                    if (TechTreeState.instance.IsResourceKnown(inventory.GetBuildableType()) == false)
                    {
                        TechTreeState.instance.MarkResourceAsKnown(inventory.GetBuildableType(), true);
                    }
                }
                building.machineRef = machineRef;
                buildings[i] = building;
            } catch(Exception) { }
        }
        foreach (var machineList in MachineManager.instance.typeBasedLists)
        {
            machineList?.LoadAll(this);
        }
        if (emergencyFixList != null && BuildingManager.populateFixQueued == true)
        {
            emergencyFixList.PopulateInventoryFromBuilding();
            BuildingManager.populateFixQueued = false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GenerateTransitBatchesOnLoad()
    {
        try
        {
            List<TransitDepotDefinition.BatchSaveData> supplyLoadedBatches = TransitDepotDefinition.LoadTransitBatchData();
            foreach (TransitDepotDefinition.BatchSaveData batchSaveData in supplyLoadedBatches)
            {
                batchSaveData.Build(); 
            }
        }
        catch (Exception) { }


    }

    //so we know what's been discovered from scanning and what's been built
    [MethodImpl(MethodImplOptions.NoInlining)]

    public void ToggleFindableRecipesOnLoad()
    {
        foreach (var foundRecipeName in voxeland.foundRecipes)
        {
            if (PedestalInteraction.registry.TryGetValue(foundRecipeName, out var interactable))
            {
                interactable.TogglePickableState(false);
            }
        }
    }

    /// <summary>
    /// load as object
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]




    public static SaveState LoadFileData(SaveMetadata saveMetadata, string replayLocation = null)
    {
        return LoadFileDataFromAbsolutePath(saveMetadata.absolutePath);
    }

    /// <summary>
    /// load as object
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]




    public static SaveState LoadFileData(string saveLocation = "/quickSaveData.dat")
    {
        var fullPath = Application.persistentDataPath + saveLocation;

        if (File.Exists(fullPath) == false)
        {
            Debug.Log("Quickload failed! File does not exist " + saveLocation);
            return default;
        }


        return RodSerializer.DeserializeRodFormat(fullPath, (stream) =>
        {

            try
            {
                stream.binaryReader.ReadByte();
                var meta = ReadSaveHeader(stream.binaryReader);

                if (meta.worldName == null)
                {
                    meta.worldName = "ERROR: WorldName missing from meta";
                }

                SaveState save = MessagePackSerializer.Deserialize<SaveState>(stream.binaryReader.ReadToEnd());
                save.metadata = meta;

                if (Path.GetExtension(fullPath) != ".lrvoxelandreplay")
                {
                    return save;
                }

                if (save.metadata != default)
                    save.metadata.fileName = meta.fileName;

                if (fullPath != null && File.Exists(fullPath))
                {
                        save.networkActions = NetworkActionManager.DeserializeNetworkActionListWithMulti(System.IO.File.ReadAllText(fullPath));


                    if (regressionTest.returnAlways)
                    {
                        Debug.Log("Returning");
                        return save;
                    }

                    save.metadata.fileName = meta.fileName;
                    save.metadata.absolutePath = meta.absolutePath;
                    save.mpClientCommands = new();
                    return save;
                }
                else
                {
                    GenericWindowScreen.instance.Popup("ALERT", "Network Action Save Failed!");
                }

                save.LoadMPHistory(saveLocation);
                return save;
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to load with serializer : " + e.ToString());
                return default;
            }
        })?.FirstOrDefault();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static SaveMetadata LoadSaveMetadataFromStream(Stream stream)
    {
        return MessagePack.MessagePackSerializer.Deserialize<SaveMetadata>(stream);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]

    public static SaveState LoadCloudSave(string path)
    {

        return default;
    }

    /// <summary>
    /// load as object
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static SaveState LoadFileDataFromAbsolutePath(string path)
    {
        try
        {


            if (File.Exists(path) == false)
            {
                Debug.Log("Quickload failed! File does not exist");
                return default;
            }
            

            return RodSerializer.DeserializeRodFormat(path, (stream) =>
            {
                try
                {
                    byte format = stream.binaryReader.ReadByte();
                    if (format == 0)
                    {
                        //half compressed qol
                        return MessagePackSerializer.Deserialize<SaveState>(new DeflateStream(stream.binaryReader.BaseStream, CompressionMode.Decompress), SaveState.normalOptions);
                    }
                    else if (format == 1)
                    {
                        var meta = ReadSaveHeader(stream.binaryReader);
                        SaveState loaded = MessagePackSerializer.Deserialize<SaveState>(stream.binaryReader.ReadToEnd());
                        loaded.metadata = meta;
                        meta.absolutePath = path;
                        return loaded;
                    }
                    else if (stream.binaryReader.ReadByte() == 0)
                    {
                        SaveState save;
                        save = MessagePackSerializer.Deserialize<SaveState>(new GZipStream(stream.binaryReader.BaseStream, CompressionMode.Decompress), SaveState.normalOptions);

                        try
                        {
                            if (save.metadata != default)
                            {
                                save.metadata.absolutePath = path;
                            }
                            else if (File.Exists(path))
                            {
                                Debug.Log("Deleted invalid save at : " + path);
                                File.Delete(path);
                                return default;
                            }
                            else
                            {
                                Debug.Log("save at " + path + " does not exist");
                                return default;
                            }

                            if (Path.GetExtension(path) != ".lrvoxelandreplay")
                            {
                                return save;
                            }

                            string replayLocation = Path.GetDirectoryName(path) + "/" + Path.GetFileName(path).Replace(".lrvoxelandsave", ".lrvoxelandreplay");

                            if (replayLocation != null && File.Exists(replayLocation))
                            {
                                save.networkActions = MessagePackSerializer.Deserialize<List<string>>(new GZipStream(stream.binaryReader.WithBase(true, File.Open(replayLocation, FileMode.Open, FileAccess.Read, FileShare.None)), CompressionMode.Decompress));
                                if (regressionTest.returnAlways)
                                {
                                    Debug.Log("Returning");
                                    return save;
                                }
                                save.metadata.absolutePath = path;
                                save.mpClientCommands = new();
                                return save;
                            }
                            else
                            {
                                if (save.networkActions == null || save.networkActions.Count == 0)
                                {
                                    GenericWindowScreen.instance.Popup("ALERT", "Skipping Bad NA Data With 0 Actions");
                                }
                                else
                                {
                                    HardUpdateCachedSaveData();
                                    GenericWindowScreen.instance.Popup("ALERT", "Could not find replay file @ " + replayLocation);
                                }

                            }

                            save.LoadMPHistory(path);
                            return save;
                        } 
                        catch (Exception e)
                        {
                            Debug.Log("THis exception occured in load filedata : " + e.ToString() + " Load path : " + path);
                            return default;
                        }
                    }
                    else if (stream.binaryReader.ReadByte() == 0 && stream.binaryReader.ReadByte() == 0)
                    {
                        return MessagePackSerializer.Deserialize<SaveState>(stream.binaryReader.BaseStream);
                    }
                    return default;
                }
                catch (MessagePackSerializationException eq)
                {
                    Debug.Log("this exception in load with message pack serialization exception : " + eq.ToString());
                    return default;
                }
                catch(Exception ex)
                {
                    Debug.Log("this exception in load : " + ex.ToString());
                    return default;
                }
            })?.FirstOrDefault();
        } catch (Exception e)
        {
            Debug.Log("wtf load file data : " + e.ToString());
            return default;
        }
    }
    #endregion

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void DeleteSave(SaveMetadata saveMetaData)
    {
        if (saveMetaData.fileName != "/quickSaveData.dat")
        {

            File.Delete(saveMetaData.absolutePath);






            var mpPath = Path.ChangeExtension(saveMetaData.absolutePath, ".lrvoxelandreplay");

            if (File.Exists(mpPath))
            {
                var replayFilePath = mpPath;

                File.Delete(replayFilePath);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CheckForMPExport()
    {
        if (metadata.mpActionsFile == null || metadata.mpActionsFile.Length == 0)
        {

            metadata.mpActionsFile = SaveState.GetUnusedSaveFileName().Replace("lrvoxelandsave", "lrvoxelandreplay");
            HardUpdateCachedSaveData();
            if (metadata.worldName.Length > 0 && metadata.worldName[0] != '0' &&
                (LocalSettings.instance.playerId.ToString() != metadata.worldName && LocalSettings.instance.playerId_cached != metadata.worldName && (!metadata.worldName.Contains(LocalSettings.WORLD_) || metadata.worldName.Contains(LocalSettings.instance.playerId.ToString()) == false)))
            {
                metadata.worldName = LocalSettings.WORLD_ + metadata.mpActionsFile;

                if (SceneManager.GetActiveScene().name == "MyWorld" && LocalSettings.instance.lastLoadedLocalWorld != null) LocalSettings.instance.lastLoadedLocalWorld.worldName = metadata.worldName;

                LocalSettings.instance.FormatLocalWorldInfos();
            }
            else
            {
                metadata.worldName = metadata.mpActionsFile;
            }

            ToastMessageWindow.instance.PopupIndefinite("SAVING WORLD...");

            if (!Application.isBatchMode && WorldSelectWindowController.instance.contentRoot && WorldSelectWindowController.instance.contentRoot.gameObject.activeInHierarchy && MainMenuController.instance)
            {
                Dispatcher.Instance.Dispatch(() => MainMenuController.instance.InitWorldSelectWindow());
            }
        } else
        {
            ToastMessageWindow.instance.PopupIndefinite("SAVING NEW WORLD...");
        }
    }
    
    #region network_state

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveToFile(string saveLocation = "/quickSaveData.dat", bool saveToPersistent = true) 
    {
        SaveState.isSaving = true;

        VoxelTerrain.instance.RefreshRTL();

        string filePath;

        if (saveToPersistent)
        {
            filePath = Application.persistentDataPath + saveLocation;
        }
        else
        {
            filePath = saveLocation;
        }

        PrepSave();
        DetermineSizeOfSaveInPieces();
        ValidateMetadata(filePath, ref metadata);
        threadsafeSave(filePath, Application.persistentDataPath);

        SaveState.isSaving = false;

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void threadsafeSave(string path, string mirrorRoot)
    {
        var myThread = new Thread(() =>
        {
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();

            //thread sync begin
            uint expected = this.lastSerializedTs + 1;
            byte[] res = null;

            string mirroredPath;
            bool doSaveMirror = false;
            if (path.StartsWith(mirrorRoot))
            {
                mirroredPath = path.Replace(mirrorRoot, mirrorRoot + "_mirrored");
                doSaveMirror = true;
            }
            else
            {
                mirroredPath = path;
            }

            res = MessagePackSerializer.Serialize(this);
            lastSerializedTs = expected;
            //thread sync end

            System.Diagnostics.Stopwatch deserTimer = new System.Diagnostics.Stopwatch();
            deserTimer.Start();
            var success = RodSerializer.SerializeRodFormat(path, (writer) =>
            {
                writer.Write((byte)1);

                writer.Write7BitEncodedInt(metadata.ToString().Length);
                var data = MessagePackSerializer.Serialize(metadata);
                writer.Write7BitEncodedInt(data.Length);
                writer.Write(data);

                writer.Write((byte)0);
                writer.Write((byte)0);

                writer.Write(res);
              });

            deserTimer.Stop();

            sw.Stop();

            Debug.Log("Saving with message pack took " + deserTimer.Elapsed.TotalMilliseconds + " ms of an overall " + sw.Elapsed.TotalMilliseconds + "ms");

            if (doSaveMirror)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(mirroredPath));
                RodSerializer.SerializeRodFormat(mirroredPath, (writer) =>
                {
                    writer.Write((byte)1);

                    writer.Write7BitEncodedInt(metadata.ToString().Length);
                    var data = MessagePackSerializer.Serialize(metadata);
                    writer.Write7BitEncodedInt(data.Length);
                    writer.Write(data);

                    writer.Write((byte)0);
                    writer.Write((byte)0);

                    System.Diagnostics.Trace.Assert(expected == lastSerializedTs);

                    writer.Write(res);
                });
            }
            if (!success)
            {
                ToastMessageWindow.instance.Popup("Save", "failed to save...");
            }

            var mpPath = Path.GetDirectoryName(path) + "/" + 
                Path.GetFileName(path).Replace(".lrvoxelandsave", ".lrvoxelandreplay");

            if (metadata.mpActionsFile != null && metadata.mpActionsFile.Length > 0)
            {
                RodSerializer.SerializeRodFormat<SerializedHostAction>(Application.persistentDataPath + metadata.mpActionsFile, mpHostCommands, (writer, obj) =>
                {
                    writer.Write(MessagePackSerializer.Serialize(obj));
                });
                replaySaveName = metadata.mpActionsFile;
            }
            else if (mpHostCommands != null && mpHostCommands.Count != 0)
            {
                RodSerializer.SerializeRodFormat<SerializedHostAction>(mpPath, mpHostCommands, (writer, obj) =>
                {
                    writer.Write(MessagePackSerializer.Serialize(obj));
                });
                replaySaveName = mpPath;
            } else
            {
                Debug.Log("Skipping NA actions save path : " + mpPath);
            }

            Dispatcher.Instance.Dispatch(() =>
            {
                if (saveNotify)
                    ToastMessageWindow.instance.Popup((SceneManager.GetActiveScene().name == "MyWorld").ToString(), "SAVED WORLD @ " + path);
            });
            Dispatcher.Instance.Dispatch(() => Dispatcher.Instance.RunAllInQueue());
            Dispatcher.Instance.Dispatch(() => SaveState.HardUpdateCachedSaveData());
        });
        myThread.Name = "serializer";
        myThread.Priority = System.Threading.ThreadPriority.Highest;
        myThread.Start();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DetermineSizeOfSaveInPieces()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string SaveAsString()
    {
        string result;

        try
        {
            result = ConvertSaveToString(out _);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            return "";
        }

        if (result.Length == 2)
        {
            Debug.Log("no data to save oop");
            return "";
        }

        Debug.Log("save to string");
        Debug.Log("Building SAVE STRING OF LEN " + result.Length);

        return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string ConvertSaveToString(out string metaOnlyString)
    {
        string serialized = MessagePackSerializer.SerializeToJson(this);

        metaOnlyString = JsonUtility.ToJson(metadata);

        return serialized;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]

    public static SaveState ReadFromString(string saveString)
    {
        if (string.IsNullOrEmpty(saveString) == true || (saveString == "\"\"") == true)
        {
            Debug.Log("ReadFromSTring load default");
            return default(SaveState);
        }



        var a_dataObject = MessagePackSerializer.Deserialize<SaveState>(MessagePackSerializer.ConvertFromJson(saveString));
        return a_dataObject;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]

    public void LoadMPHistory(string fileName)
    {
        if (regressionTest.bypassMsgPackCheck == false  && metadata.mpActionsFile != null && metadata.mpActionsFile.Length > 3)
        {
            var mpFilePath = Application.persistentDataPath + metadata.mpActionsFile;

            if (Path.GetExtension(fileName) == ".lrvoxelandreplay")
            {
                mpFilePath = fileName;
                try
                {
                    File.Open(mpFilePath, FileMode.Open, FileAccess.Read, FileShare.None).Dispose();
                    mpHostCommands = networkActions.Select(str => NetworkAction.ParseNetworkAction(str)).Where(x => NetworkActionManager.FilterNetworkAction(x)).Select(action => new SaveState.SerializedHostAction { action = action, actionStr = NetworkAction.SerializeMessagePackToString(action), networkID = action.actionID, type = action.actionType }).ToList();
                    mpClientCommands = new();
                    metadata.mpActionsFile = Application.persistentDataPath + metadata.mpActionsFile;
                    replaySaveName = metadata.mpActionsFile;
                    return;
                }
                catch (FileNotFoundException e)
                {
                    Debug.Log("failed to locate replay path : " + mpFilePath + "\\n" + e.ToString());
                }
                    
            }

                if (File.Exists(Application.persistentDataPath + metadata.mpActionsFile))
            {
                Debug.Log("Found valid mp history at : " + metadata.mpActionsFile);
                if (!Application.isBatchMode) GenericWindowScreen.instance.Popup("Validation", "Found valid mp history at : " + metadata.mpActionsFile);
                try
                {
                    using (FileStream stream = File.Open(mpFilePath, FileMode.Open, FileAccess.Read, FileShare.None))
                    {
                        var binaryReader = new BinaryReader(stream);
                        byte flag = binaryReader.ReadByte();

                        if (flag == 0)
                        {
                            //half compressed qol
                            Debug.Log("compressed");
                            mpHostCommands = MessagePackSerializer.Deserialize<List<SerializedHostAction>>(new DeflateStream(stream, CompressionMode.Decompress));
                            return;
                        }

                        return;
                    }
                }
                catch (Exception eX)
                {
                    Debug.LogError("this exception in sync ify msgpack hibernation things : " + eX.ToString());
                }

            }
        }
        else
        {
            Debug.Log("mpActionsFile == null || mpActionsFile.Length == 0");
        }
    }


    #endregion

    public enum LoadState
    {
        NotLoaded,
    }
}
