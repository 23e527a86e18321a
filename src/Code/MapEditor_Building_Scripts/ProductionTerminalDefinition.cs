/*
 * Models a production terminal whose progress lives in interactionState: 0 is undiscovered, 1 is
 * discovered at tier index 0, and each upgrade adds one. Whenever the tier or the input inventory
 * changes, RefreshResourceRequirements rebuilds resourcesRequired from the current
 * GatedDoorConfiguration and the stock held. Upgrades spend that stock plus energy that SimUpdate
 * charges from power satisfaction. Terminals link as one primary plus a shared hvcModules list,
 * and the primary reference is stored on the ProdTerminalConfig so scene objects can find it. The
 * definition class wires the inventory hooks, initializes instances and saves state, energy and
 * config id.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct ProductionTerminalInstance : IMachineInstance<ProductionTerminalInstance, ProductionTerminalDefinition>, IMachineInstance<ProductionTerminalInstance>, IUntypedMachineInstance
{
	public ProductionTerminalDefinition myDef { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _myDef; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _myDef = value; } }

	public FunctionContainerForMachineInstance<ProductionTerminalInstance> funcStruct { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _myDef.funcContainer; } }

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public ref CommonMachineInfo GetCommonInfoRef(ref ProductionTerminalInstance inst)
	{
		return ref inst.commonInfo;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public ref GridInfo GetGridInfoRef(ref ProductionTerminalInstance inst)
	{
		return ref inst.gridInfo;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public ref PowerInfo GetPowerInfoRef(ref ProductionTerminalInstance inst)
	{
		return ref inst.powerInfo;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public GridInfo GetMyGridInfo()
	{
		return gridInfo;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SetMyGridInfo(GridInfo newGridInfo)
	{
		gridInfo = newGridInfo;
	}

	public int numInventories { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return 1; } }

	/// <summary>
	/// Stored energy as a fraction of the next upgrade's need, so 30 of 120 gives 0.25, clamped to
	/// 1; with no requirement it reads 1.
	/// </summary>
	public float curEfficiency { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return targetEnergyRequirement > 0f ? UnityEngine.Mathf.Clamp01(curEnergyAvailable / targetEnergyRequirement) : 1f; } }

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SetGameObjReference(UnityEngine.GameObject obj)
	{
		commonInfo.SetGameObjReference(obj);
	}

	public bool beenDiscovered { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return interactionState > 0; } }

	/// <summary>
	/// With 3 tiers, states 1 to 3 can still upgrade and state 4 is the maximum; a missing config
	/// or tier list also counts as maxed.
	/// </summary>
	public bool atMaxUpgradeLevel { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return myConfig == null || myConfig.tiers == null || interactionState - 1 >= myConfig.tiers.Count; } }

	/// <summary>
	/// The requirement array is cloned so each copy keeps its own counters, while hvcModules is
	/// assigned by reference and both copies share one list.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void CopyFrom(in ProductionTerminalInstance src)
	{
		gridInfo = src.gridInfo;
		powerInfo = src.powerInfo;
		commonInfo = src.commonInfo;
		_myDef = src._myDef;
		_currentConfig = src._currentConfig;
		myConfig = src.myConfig;
		interactionState = src.interactionState;
		manufacturingResearchLevel = src.manufacturingResearchLevel;
		mostEnergyAvailable = src.mostEnergyAvailable;
		curEnergyAvailable = src.curEnergyAvailable;
		primary = src.primary;
		resourcesRequired = src.resourcesRequired != null ? (ProductionTerminalDefinition.ResourceRequirementData[])src.resourcesRequired.Clone() : null;
		targetEnergyRequirement = src.targetEnergyRequirement;
		hvcModules = src.hvcModules;
	}

	public GridInfo gridInfo;

	public PowerInfo powerInfo;

	public CommonMachineInfo commonInfo;

	public ProductionTerminalDefinition _myDef;

	public GatedDoorConfiguration _currentConfig;

	public ProdTerminalConfig myConfig;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public ref Inventory GetInputInventory()
	{
		return ref commonInfo.inventories[0];
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SimUpdate(float dt)
	{
		// Undiscovered terminals neither charge nor change their on display.
		if (!beenDiscovered)
		{
			return;
		}

		// A definition capacity of zero or less caps storage at exactly the current upgrade's
		// energy need.
		float capacity = _myDef.energyCapacity > 0f ? _myDef.energyCapacity : targetEnergyRequirement;
		// Charge is rate × powerSatisfaction × dt, clamped to 0..capacity; for example, rate 10,
		// satisfaction 0.5 and dt 0.1 add 0.5.
		curEnergyAvailable = UnityEngine.Mathf.Clamp(curEnergyAvailable + _myDef.energyChargeRate * powerInfo.powerSatisfaction * dt, 0f, capacity);
		// Tracks the peak level reached; it is never lowered here.
		mostEnergyAvailable = UnityEngine.Mathf.Max(mostEnergyAvailable, curEnergyAvailable);
		// Shown on once the stored energy covers the next upgrade; a zero requirement always shows
		// on.
		commonInfo.showAsOn = curEnergyAvailable >= targetEnergyRequirement;
	}

	public int interactionState;

	/// <summary>
	/// Holds the interactionState value from before the most recent upgrade.
	/// </summary>
	public int manufacturingResearchLevel;

	public float mostEnergyAvailable;

	public float curEnergyAvailable;

	/// <summary>
	/// Reference to the terminal this one belongs to; a primary points at itself.
	/// </summary>
	public MachineInstanceRef<ProductionTerminalInstance> primary;

	public ProductionTerminalDefinition.ResourceRequirementData[] resourcesRequired;

	public float targetEnergyRequirement;

	/// <summary>
	/// On a primary, the modules that registered with it through RegisterWithPrimary.
	/// </summary>
	public List<MachineInstanceRef<ProductionTerminalInstance>> hvcModules;

	public ResourceProcessor processor;

	public bool active;

	public StorageUser input
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		get
		{
			return new StorageUser(commonInfo.CreateGenericRef(), 0);
		}
	}

	/// <summary>
	/// Maps each resource to the amount still missing, not to the full quantity.
	/// </summary>
	public Dictionary<ResourceInfo, int> upgradeCostDict
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		get => ProductionTerminalDefinition.ResourceRequirementData.GetCostDict(resourcesRequired);
	}

	public string[] upgradeCostStrings
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		get => ProductionTerminalDefinition.ResourceRequirementData.GetCostStrings(resourcesRequired);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SetActive(bool isActive)
	{
		active = isActive;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public bool CanUpgrade()
	{
		// Mirrors the checks ProcessUpgrade makes before paying, but reads resourcesRequired as
		// last refreshed instead of refreshing first.
		return beenDiscovered && !atMaxUpgradeLevel && CheckForRequiredResources() && curEnergyAvailable >= targetEnergyRequirement;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public bool ApplyUpgrade()
	{
		// Success is read from interactionState moving, because ProcessUpgrade returns nothing and
		// simply returns early on any failed check.
		int startingState = interactionState;
		ProcessUpgrade(startingState);
		return interactionState != startingState;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static uint GetProductionTerminalByConfig(ProdTerminalConfig config)
	{
		// Yields 0 when there is no config or no valid primary; callers treat 0 as not found.
		return config != null && config.primary.IsValid() ? config.primary.instanceId : 0;
	}

	/// <summary>
	/// One static scratch set shared by every terminal; each PopulateUniqueHVNetworks call clears
	/// and refills it, so its contents belong to the latest caller only.
	/// </summary>
	public static HashSet<int> _connectedPowerNetworks;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void PopulateUniqueHVNetworks()
	{
		if (_connectedPowerNetworks == null)
		{
			_connectedPowerNetworks = new HashSet<int>();
		}
		_connectedPowerNetworks.Clear();
		if (hvcModules == null)
		{
			return;
		}
		for (int i = 0; i < hvcModules.Count; i++)
		{
			if (hvcModules[i].IsValid())
			{
				// The set keeps each power network id once, even when several modules sit on the
				// same network.
				_connectedPowerNetworks.Add(hvcModules[i].GetPowerInfo().powerNetwork);
			}
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public int GetConnectedPowerNetwork()
	{
		PopulateUniqueHVNetworks();
		// Returns whichever id the set enumerates first, and HashSet order is not defined, so with
		// several networks the choice is arbitrary; with none, the terminal's own network is used.
		foreach (int network in _connectedPowerNetworks)
		{
			return network;
		}
		return powerInfo.powerNetwork;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SetConfig(ProdTerminalConfig config)
	{
		myConfig = config;
		SetConfigList(config != null ? config.tiers : null);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SetConfigList(List<GatedDoorConfiguration> configs)
	{
		// The tier index is interactionState - 1, floored at 0. States 0 and 1 both use entry 0
		// and state 3 uses entry 2. A state past the end of the list leaves no config, and so no
		// requirements.
		int tierIndex = UnityEngine.Mathf.Max(0, interactionState - 1);
		_currentConfig = configs != null && tierIndex < configs.Count ? configs[tierIndex] : null;
		RefreshResourceRequirements();
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void RegisterWithPrimary(in MachineInstanceRef<ProductionTerminalInstance> newPrimary)
	{
		// The primary field is set even for an invalid reference, which clears the link.
		primary = newPrimary;
		if (!newPrimary.IsValid())
		{
			return;
		}
		// Edits the primary's stored instance through the returned reference, so the module list
		// change persists.
		ref ProductionTerminalInstance primaryInst = ref newPrimary.Get();
		if (primaryInst.hvcModules == null)
		{
			primaryInst.hvcModules = new List<MachineInstanceRef<ProductionTerminalInstance>>();
		}
		MachineInstanceRef<ProductionTerminalInstance> myRef = new MachineInstanceRef<ProductionTerminalInstance>(this);
		// Skips the add when an equal reference is already listed, so repeated registration leaves
		// one entry.
		if (!primaryInst.hvcModules.Contains(myRef))
		{
			primaryInst.hvcModules.Add(myRef);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void MarkAsPrimary()
	{
		primary = new MachineInstanceRef<ProductionTerminalInstance>(this);
		if (hvcModules == null)
		{
			hvcModules = new List<MachineInstanceRef<ProductionTerminalInstance>>();
		}
		if (myConfig != null)
		{
			// Publishes this terminal on the shared config, which is how
			// GetProductionTerminalByConfig finds it.
			myConfig.primary = primary;
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void MarkAsDiscovered()
	{
		// Already discovered terminals return at once, so unlocks and tier grants apply a single
		// time.
		if (beenDiscovered)
		{
			return;
		}
		interactionState = 1;
		gridInfo.MarkAsDiscovered();
		if (myConfig != null && TechTreeState.instance != null)
		{
			if (myConfig.discoveryGrantedUnlocks != null)
			{
				for (int i = 0; i < myConfig.discoveryGrantedUnlocks.Count; i++)
				{
					TechTreeState.instance.UnlockTech(myConfig.discoveryGrantedUnlocks[i].uniqueId, false);
				}
			}
			TechTreeState.instance.MarkResearchTiersAvailable(myConfig.discoveryGrantedTier);
		}
		// Must follow the state change, because RefreshResourceRequirements yields an empty list
		// while the terminal is undiscovered.
		SetConfigList(myConfig != null ? myConfig.tiers : null);
	}

	/// <summary>
	/// Returns surplus stock to the player. For each slot, the wanted amount is the sum of quantity
	/// over the requirement entries for that resource, and anything above it is removed. Example:
	/// 50 iron against a 30 iron requirement removes 20, and a resource no entry asks for is
	/// removed entirely.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SanitizeInventoryToMatchRequirements()
	{
		ref Inventory inv = ref GetInputInventory();
		if (inv.myStacks == null)
		{
			return;
		}
		for (int slot = 0; slot < inv.myStacks.Length; slot++)
		{
			ResourceStack stack = inv.myStacks[slot];
			if (stack.count <= 0)
			{
				continue;
			}
			int wanted = 0;
			for (int i = 0; resourcesRequired != null && i < resourcesRequired.Length; i++)
			{
				if (resourcesRequired[i].resourceId == ResourceEnum.IntToResourceEnum(stack.id))
				{
					wanted += resourcesRequired[i].quantity;
				}
			}
			int excess = stack.count - wanted;
			if (excess <= 0)
			{
				continue;
			}
			inv.RemoveResourcesFromSlot(slot, out _, excess, true);
			if (Player.instance != null && Player.instance.inventory != null)
			{
				Player.instance.inventory.AddResources(stack.id, excess);
			}
		}
	}

	/// <summary>
	/// Resets the energy target first, so an early return leaves both an empty requirement list and
	/// a zero target.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void RefreshResourceRequirements()
	{
		targetEnergyRequirement = 0f;
		if (_currentConfig == null || !beenDiscovered || _currentConfig.reqTypes == null)
		{
			resourcesRequired = Array.Empty<ProductionTerminalDefinition.ResourceRequirementData>();
			return;
		}
		int numTypes = _currentConfig.reqTypes.Length;
		// The array is reused when the type count is unchanged, avoiding a new allocation on every
		// inventory refresh.
		if (resourcesRequired == null || resourcesRequired.Length != numTypes)
		{
			resourcesRequired = new ProductionTerminalDefinition.ResourceRequirementData[numTypes];
		}
		for (int i = 0; i < numTypes; i++)
		{
			ResourceInfo resType = _currentConfig.reqTypes[i];
			// A missing quantity entry counts as 0, which makes that type already satisfied.
			int quantity = _currentConfig.reqQuantities != null && i < _currentConfig.reqQuantities.Length ? _currentConfig.reqQuantities[i] : 0;
			int held = resType != null && commonInfo.inventories != null ? GetInputInventory().GetResourceCount(resType.uniqueId) : 0;
			resourcesRequired[i].resType = resType;
			resourcesRequired[i].quantity = quantity;
			// Held stock is capped at the need, so surplus never shows; 55 copper against 40 gives
			// curCount 40 and requiredCount 0.
			resourcesRequired[i].curCount = Math.Min(held, quantity);
		}
		targetEnergyRequirement = _currentConfig.energyReqInMJ;
	}

	/// <summary>
	/// True when every entry's remaining count is zero or less; null or empty lists pass.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public bool CheckForRequiredResources()
	{
		if (resourcesRequired == null)
		{
			return true;
		}
		bool result = true;
		for (int i = 0; i < resourcesRequired.Length; i++)
		{
			result &= resourcesRequired[i].requiredCount <= 0;
		}
		return result;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void GetCurCount(int index, out int resId, out int curCount, out int requiredCount)
	{
		// Any invalid index or empty entry reports resId 0 and -1 for both counts.
		if (resourcesRequired == null || index < 0 || index >= resourcesRequired.Length || resourcesRequired[index].resourceId == ResourceEnum.None)
		{
			resId = 0; curCount = -1; requiredCount = -1; return;
		}
		resId = (int)resourcesRequired[index].resourceId;
		curCount = resourcesRequired[index].curCount;
		requiredCount = resourcesRequired[index].requiredCount;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void ProcessUpgrade(bool consumeResources = true)
	{
		ProcessUpgrade(interactionState, consumeResources);
	}

	/// <summary>
	/// The startingState check prevents double application: a caller holding an old state value
	/// finds interactionState already moved, and the call has no effect.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void ProcessUpgrade(int startingState, bool consumeResources = true)
	{
		if (interactionState != startingState || !beenDiscovered || atMaxUpgradeLevel)
		{
			return;
		}
		// Refreshes first so the checks and removals below use counts that match the inventory
		// now.
		RefreshResourceRequirements();
		// With consumeResources false, payment and its checks are skipped and the upgrade is
		// granted freely.
		if (consumeResources)
		{
			if (!CheckForRequiredResources() || curEnergyAvailable < targetEnergyRequirement)
			{
				return;
			}
			ref Inventory inv = ref GetInputInventory();
			for (int i = 0; i < resourcesRequired.Length; i++)
			{
				if (resourcesRequired[i].resourceId != ResourceEnum.None)
				{
					// Removes the full quantity for each entry, stock that
					// RefreshResourceRequirements has just confirmed is present.
					inv.TryRemoveResources((int)resourcesRequired[i].resourceId, resourcesRequired[i].quantity);
				}
			}
			curEnergyAvailable -= targetEnergyRequirement;
		}
		if (_currentConfig != null && _currentConfig.grantedTechs != null && TechTreeState.instance != null)
		{
			for (int i = 0; i < _currentConfig.grantedTechs.Count; i++)
			{
				TechTreeState.instance.UnlockTech(_currentConfig.grantedTechs[i].uniqueId, false);
			}
			// An upgrade only ever raises the tech tree tier, never lowers it.
			if (_currentConfig.unlockedTier > TechTreeState.instance.curTier)
			{
				TechTreeState.instance.curTier = _currentConfig.unlockedTier;
			}
		}
		manufacturingResearchLevel = interactionState;
		interactionState++;
		// Loads the next tier's config and requirements for the new state.
		SetConfigList(myConfig != null ? myConfig.tiers : null);
	}

	/// <summary>
	/// Accepts a resource only while some requirement entry for it still lacks items. slotNum
	/// returns the index of the first such entry in resourcesRequired, not an inventory slot. Any
	/// inventoryIndex above 0 is refused.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static bool ValidateAddResources(ref ProductionTerminalInstance me, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
	{
		slotNum = 0;
		if (inventoryIndex > me.numInventories - 1 || me.resourcesRequired == null)
		{
			return false;
		}
		for (; slotNum < me.resourcesRequired.Length; slotNum++)
		{
			if (me.resourcesRequired[slotNum].requiredCount > 0 && me.resourcesRequired[slotNum].resourceId == ResourceEnum.IntToResourceEnum(resId))
			{
				return true;
			}
		}
		return false;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public bool ValidateAddResources(int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
	{
		return ValidateAddResources(ref this, resId, inventoryIndex, out slotNum, validationType);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static bool AddResources(ref ProductionTerminalInstance me, int resId, out int remainder, int count = 1)
	{
		remainder = count;
		if (!ValidateAddResources(ref me, resId, 0, out int slotNum, AddResourceValidationType.Exact))
		{
			return false;
		}
		// Only the shortfall is accepted: offering 10 against 4 missing adds 4, and if the
		// inventory takes them all, remainder is 6 and the result is true.
		int toAdd = Math.Min(count, me.resourcesRequired[slotNum].requiredCount);
		me.GetInputInventory().AddResources(resId, out int notAdded, toAdd);
		remainder = count - toAdd + notAdded;
		me.RefreshResourceRequirements();
		// True when at least one item was taken.
		return remainder < count;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public bool AddResources(int resId, out int remainder, int count)
	{
		return AddResources(ref this, resId, out remainder, count);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void IMachineInstance<ProductionTerminalInstance>.CopyFrom(in ProductionTerminalInstance src)
	{
		CopyFrom(in src);
	}

	public bool hasValidRecipe
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		get
		{
			return resourcesRequired != null && resourcesRequired.Length > 0;
		}
	}
}

public class ProductionTerminalDefinition : MachineDefinition<ProductionTerminalInstance, ProductionTerminalDefinition>
{
	public ProductionTerminalDefinition.StationBonuses discoveryReward;

	public List<ProductionTerminalDefinition.UpgradeTier> tierChanges;

	public float energyCapacity;

	public float energyChargeRate;

	public MachineInstanceRef<ProductionTerminalInstance> primary;

	public string popup_titleLocKey;

	/// <summary>
	/// -1 signals that no tier list is defined.
	/// </summary>
	public int maxUnlockLevel => tierChanges != null ? tierChanges.Count : -1;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override FunctionContainerForMachineInstance<ProductionTerminalInstance> CreateResourceContainerImplementation()
	{
		// Routes the container's add, validate and refresh hooks to the instance's
		// requirement-based methods, so each inventory refresh recomputes resourcesRequired.
		return new FunctionContainerForMachineInstance<ProductionTerminalInstance>
		{
			addResources = ProductionTerminalInstance.AddResources,
			validateAddResources = ProductionTerminalInstance.ValidateAddResources,
			refreshInventoryState = (ref ProductionTerminalInstance me) => me.RefreshResourceRequirements()
		};
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override MachineTypeEnum GetInstanceType()
	{
		return MachineTypeEnum.ProductionTerminal;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void InitInstance(ref ProductionTerminalInstance newInstance)
	{
		base.InitInstance(ref newInstance);
		newInstance._myDef = this;
		newInstance.commonInfo.inventories = new Inventory[newInstance.numInventories];
		for (int i = 0; i < newInstance.commonInfo.inventories.Length; i++)
		{
			newInstance.commonInfo.inventories[i].InitData();
		}
		newInstance.hvcModules = new List<MachineInstanceRef<ProductionTerminalInstance>>();
		newInstance.primary = MachineInstanceRef<ProductionTerminalInstance>.INVALID_REFERENCE;
		// Each instance creates its own scene GameObject, named after this definition, carrying a
		// ResourceProcessor.
		newInstance.processor = new UnityEngine.GameObject(name).AddComponent<ResourceProcessor>();
		newInstance.processor.processable = new Processable { resourceInfo = this };
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void OnBuild(MachineInstanceRef<ProductionTerminalInstance> instRef, in SaveState.BuildableSaveData saveData)
	{
		// Every newly built terminal starts on the first configured ProdTerminalConfig, set before
		// the base build step runs.
		instRef.Get().SetConfig(GameDefines.instance.prodTerminalConfigs[0]);
		base.OnBuild(instRef, in saveData);
	}

	[Serializable]
	public class ExtraProductionTerminalSaveData
	{
		public int state;
		public float energy;
		public int configId;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void SaveStateData(ref ProductionTerminalInstance inst, ref SaveState.BuildableSaveData saveData)
	{
		base.SaveStateData(ref inst, ref saveData);
		// A configId of -1 marks a terminal without a config.
		saveData.extraData = new ExtraProductionTerminalSaveData
		{
			state = inst.interactionState,
			energy = inst.curEnergyAvailable,
			configId = inst.myConfig != null ? inst.myConfig.uniqueId : -1
		};
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void LoadStateData(ref ProductionTerminalInstance inst, in SaveState.BuildableSaveData saveData)
	{
		base.LoadStateData(ref inst, in saveData);
		if (!(saveData.extraData is ExtraProductionTerminalSaveData extra))
		{
			return;
		}
		inst.interactionState = extra.state;
		inst.curEnergyAvailable = extra.energy;
		// Peak energy is not saved, so it restarts at the saved current level.
		inst.mostEnergyAvailable = extra.energy;
		// An id of -1, or one no longer in GameDefines, leaves the terminal without a config and
		// hence with no requirements.
		ProdTerminalConfig config = extra.configId != -1 && GameDefines.instance.prodTerminalConfigs != null ? GameDefines.instance.prodTerminalConfigs.Find(c => c.uniqueId == extra.configId) : null;
		inst.SetConfig(config);
	}

	/// <summary>
	/// One requirement line: quantity is the total needed and curCount the part already held, so
	/// requiredCount is what is still missing.
	/// </summary>
	[Serializable]
	public struct ResourceRequirementData
	{
		public ResourceInfo resType;
		public int quantity;
		public int curCount;
		public float delayBetweenResourceInPlacement;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Formats as name, held and total, for example "Iron: 3/8"; a null type prints None.
			return (resType == null ? "None" : resType.displayName) + ": " + curCount + "/" + quantity;
		}

		public ResourceEnum resourceId
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get => resType == null ? ResourceEnum.None : ResourceEnum.IntToResourceEnum(resType.uniqueId);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Dictionary<ResourceInfo, int> GetCostDict(ResourceRequirementData[] requirements)
		{
			Dictionary<ResourceInfo, int> costs = new Dictionary<ResourceInfo, int>();
			for (int i = 0; requirements != null && i < requirements.Length; i++)
			{
				if (requirements[i].resType != null)
				{
					// A resource listed twice keeps the later entry's remaining count.
					costs[requirements[i].resType] = requirements[i].requiredCount;
				}
			}
			return costs;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static string[] GetCostStrings(ResourceRequirementData[] requirements)
		{
			if (requirements == null)
			{
				return new string[0];
			}
			string[] costs = new string[requirements.Length];
			for (int i = 0; i < costs.Length; i++)
			{
				costs[i] = requirements[i].ToString();
			}
			return costs;
		}

		public int requiredCount
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get => quantity - curCount;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Initialize(ResourceEnum res, int current, int required)
		{
			SetResourceInfo(res);
			SetResourceCounts(current, required);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetResourceInfo(ResourceEnum res)
		{
			resType = res == ResourceEnum.None ? null : SaveState.GetResInfoFromId((int)res);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void SetResourceCounts(int current, int required)
		{
			curCount = current;
			// Takes held and missing counts, so SetResourceCounts(3, 5) gives curCount 3, quantity
			// 8 and requiredCount 5.
			quantity = current + required;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void addCount(int count)
		{
			curCount += count;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ConsumeCurCount(ResourceStack stack)
		{
			if (stack.count > 0 && resourceId == ResourceEnum.IntToResourceEnum(stack.id))
			{
				// Credits at most the missing amount for a matching stack; the stack itself is not
				// changed.
				curCount += Math.Min(stack.count, requiredCount);
			}
		}
	}

	[Serializable]
	public class UpgradeTier
	{
		public ProductionTerminalDefinition.ResourceRequirementData[] resourcesRequired;
		public ProductionTerminalDefinition.StationBonuses bonuses;
	}

	[Serializable]
	public struct CoreRewardData
	{
		public ResearchCoreDefinition.CoreType coreType;
		public int quantity;
	}

	[Serializable]
	public struct StationBonuses
	{
		public List<ProductionTerminalDefinition.CoreRewardData> coreRewards;
		public List<Unlock> unlockRewards;
		public TechTreeState.ResearchTier tierUnlock;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void CopyFrom(in ProductionTerminalDefinition.StationBonuses src)
		{
			// The lists are copied into new ones, so later edits to either side do not affect the
			// other.
			coreRewards = src.coreRewards != null ? new List<ProductionTerminalDefinition.CoreRewardData>(src.coreRewards) : null;
			unlockRewards = src.unlockRewards != null ? new List<Unlock>(src.unlockRewards) : null;
			tierUnlock = src.tierUnlock;
		}

		/// <summary>
		/// Builds fresh empty lists on each read, so callers never share them.
		/// </summary>
		public static ProductionTerminalDefinition.StationBonuses Empty { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return new ProductionTerminalDefinition.StationBonuses { coreRewards = new List<ProductionTerminalDefinition.CoreRewardData>(), unlockRewards = new List<Unlock>(), tierUnlock = TechTreeState.ResearchTier.NONE }; } }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Clear()
		{
			coreRewards?.Clear();
			unlockRewards?.Clear();
			tierUnlock = TechTreeState.ResearchTier.NONE;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Combine(in ProductionTerminalDefinition.StationBonuses other)
		{
			if (other.coreRewards != null)
			{
				if (coreRewards == null)
				{
					coreRewards = new List<ProductionTerminalDefinition.CoreRewardData>();
				}
				for (int i = 0; i < other.coreRewards.Count; i++)
				{
					ProductionTerminalDefinition.CoreRewardData reward = other.coreRewards[i];
					// Core rewards merge by coreType: {A:2} combined with {A:3, B:1} gives {A:5,
					// B:1}.
					int existing = coreRewards.FindIndex(r => r.coreType == reward.coreType);
					if (existing < 0)
					{
						coreRewards.Add(reward);
					}
					else
					{
						ProductionTerminalDefinition.CoreRewardData combined = coreRewards[existing];
						combined.quantity += reward.quantity;
						coreRewards[existing] = combined;
					}
				}
			}
			if (other.unlockRewards != null)
			{
				if (unlockRewards == null)
				{
					unlockRewards = new List<Unlock>();
				}
				for (int i = 0; i < other.unlockRewards.Count; i++)
				{
					// Unlocks form a union; ones already present are not added twice.
					if (!unlockRewards.Contains(other.unlockRewards[i]))
					{
						unlockRewards.Add(other.unlockRewards[i]);
					}
				}
			}
			// The higher research tier wins.
			if (other.tierUnlock > tierUnlock)
			{
				tierUnlock = other.tierUnlock;
			}
		}
	}
}
