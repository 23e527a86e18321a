/*
 * Holds one session's shared runtime state: world data, player progress sets, upgrade values and
 * lookup tables that other systems read and write. Constructing an instance publishes it through
 * the static instance field. Values such as player power, activated custom outputs and upgrade
 * handles live in static fields, which outlast any single instance. GetOffsetPos unpacks a packed
 * block index into band-based coordinates.
 */
using MessagePack;
using NaughtyAttributes;
using Rewired;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
[Serializable]
public class GameState
{
	public int levelSeed;

	public GameVersion version;

	public bool isHost;

	public List<List<PlayerSpawnInfo>> tierToSpawnLocations;

	public SaveState saveState;

	public GPUI_Manager gpuiManager;

	public Dictionary<string, NetworkedPlayer> allPlayers;

	public Dictionary<int, HashSet<PropStreaming.InstanceLookup>> chunksToRecipeFragsMap;

	public Dictionary<int, GenericMachineInstanceRef> resourceGateLookupByConfigType;

	public List<SolarEntity> solarCrystals;

	public HashSet<DatabankEntryData> discoveredDatabankEntries = new HashSet<DatabankEntryData>();

	public HashSet<DatabankEntryData> readDatabankEntries = new HashSet<DatabankEntryData>();

	public List<int> curKeyItems;

	public List<int> additionalBlueprints = new List<int>();

	public AppliedVoxelChanges voxelChanges;

	public RailRunnerState zipGrinderState;

	public int prevMachinesPlayingAudioCount;

	public Dictionary<int, ProductionTerminalVisuals> registeredProductionTerminals;

	public Dictionary<int, PreBuiltMachine> registeredPrebuiltProductionTerminals;

	public List<PreBuiltMachine> prebuiltMachines;

	public Dictionary<int, int> unlockedLogEntries;

	public HashSet<int> acknowledgedLogEntries;

	public HashSet<int> acknowledgedUnlocks;

	public HashSet<int> acknowledgedQuestTasks;

	public HashSet<int> pinnedQuestTasks;

	public HashSet<int> storedQuestTasks;

	public HashSet<int> shownQuestTasks;

	public HashSet<int> omniseekerDiscoveredFrequencies;

	public int[] newMenuNotificationCount;

	public Dictionary<int, int> recipeDefaults;

	[Header("Research Cores State")]
	public TechTreeState techTree;

	[Header("Upgrades")]
	public UpgradeState[] upgradeStates;

	public float playerSmeltingSpeed;

	public float pickaxeSpeed;

	public float terraformHeatRate;

	public int terraformHeatCapacity;

	public int quickAccessMenuIndex;

	[Header("Machine Damage")]
	public DamageManager damageManager;

	public bool prevCrankConnectState;

	public bool lockControls;

	public float[] fuelMultipliers;

	public HashSet<int> _cacheCheckedRespawnPTs;

	/// <summary>
	/// Set by the constructor, so every static caller reaches whichever GameState was constructed
	/// most recently.
	/// </summary>
	public static GameState instance;

	public static bool isQuitting;

	public static float playerPower;

	public static HashSet<BuilderInfo> activatedCustomOutputs = new HashSet<BuilderInfo>();

	public GameState()
	{
		instance = this;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ConsumePlayerPower(int amount)
	{
		playerPower -= amount;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ProcessCustomOutputState(BuilderInfo machine, UnlockOutputState.State state)
	{
		if (machine == null)
			return;

		if (state == UnlockOutputState.State.Activate)
			activatedCustomOutputs.Add(machine);
		else
			activatedCustomOutputs.Remove(machine);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsResourceSetComplete(List<int> resIds, out int key)
	{
		key = 0;
		for (int i = 0; i < resIds.Count; i++)
		{
			if (resIds[i] < 0 || resIds[i] >= 32)
				return false;

			key |= 1 << resIds[i];
		}

		return true;
	}

	public static UpgradeState playerFallDistanceLimit;

	public static UpgradeState depositAmount;

	public static UpgradeState miningDensity;

	public static UpgradeState playerMaxStamina;

	public static UpgradeState staminaRegenRate;

	public static UpgradeState playerMaxHealth;

	public static UpgradeState healthRegenRate;

	public static UpgradeState playerMaxPower;

	public static UpgradeState blueprintCap;

	public static UpgradeState globalMaxItemStackSize;

	public static UpgradeState maxQuickbarSlots;

	public static UpgradeState playerItemSpeedMultiplier;

	public static UpgradeState[] itemStackSizeModifications = new UpgradeState[0];

	public static HashSet<int> preferedRespawnItems = new HashSet<int>();

	public static int manualMineAmount;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ProcessPlayerUpgrades()
	{
		if (Player.instance == null || Player.instance.inventory == null || globalMaxItemStackSize.intVal <= 0)
		{
			return;
		}
		Player.instance.inventory.myInv.SetFixedMaxStackSize(globalMaxItemStackSize.intVal);
		Player.instance.inventory.RefreshUI();
	}

	/// <summary>
	/// Each band holds 256 blocks laid out as a 16 by 16 grid, which GetOffsetPos relies on.
	/// </summary>
	public const int blocksPerBand = 256;

	public SimStats simStats = new SimStats();

	public ObjectPool proceduralPartRendererPool = new ObjectPool();

	public class SimStats
	{
		public Dictionary<string, long> stats = new Dictionary<string, long>();

		public long FindStatByName(string name)
		{
			// A missing name reads as 0 instead of throwing.
			return stats.TryGetValue(name, out long value) ? value : 0;
		}
	}

	public static Vector3Int GetOffsetPos(int fullValue)
	{
		// Flooring instead of integer division keeps rest within 0 to 255 for negative input. For
		// example, -1 gives band -1 and rest 255, so (15, -1, 15), and 300 gives band 1 and rest
		// 44, so (12, 1, 2).
		int band = Mathf.FloorToInt(fullValue / (float)blocksPerBand);
		int rest = fullValue - band * blocksPerBand;
		return new Vector3Int(rest % 16, band, rest / 16);
	}

	public UIMenu keyValueInfoMenu;

	public CarouselUI carouselUI;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool GetSingletonObjectIfAvailable<T>(out T obj) where T : UnityEngine.Object
	{
		// Returns false when no loaded object of type T is found.
		obj = UnityEngine.Object.FindObjectOfType<T>();
		return obj != null;
	}
}
