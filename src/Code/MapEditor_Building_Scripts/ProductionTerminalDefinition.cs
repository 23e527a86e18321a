using System;
using System.Collections.Generic;

[Serializable]
public struct ProductionTerminalInstance : IMachineInstance<ProductionTerminalInstance, ProductionTerminalDefinition>, IMachineInstance<ProductionTerminalInstance>, IUntypedMachineInstance
{
	public ProductionTerminalDefinition myDef { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { throw null; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { throw null; } }

	public FunctionContainerForMachineInstance<ProductionTerminalInstance> funcStruct { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { throw null; } }

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public ref CommonMachineInfo GetCommonInfoRef(ref ProductionTerminalInstance inst)
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public ref GridInfo GetGridInfoRef(ref ProductionTerminalInstance inst)
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public ref PowerInfo GetPowerInfoRef(ref ProductionTerminalInstance inst)
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public GridInfo GetMyGridInfo()
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SetMyGridInfo(GridInfo newGridInfo)
	{
		throw null;
	}

	public int numInventories { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { throw null; } }

	public float curEfficiency { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { throw null; } }

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SetGameObjReference(UnityEngine.GameObject obj)
	{
		throw null;
	}

	public bool beenDiscovered { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { throw null; } }

	public bool atMaxUpgradeLevel { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { throw null; } }

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void CopyFrom(in ProductionTerminalInstance src)
	{
		throw null;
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
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SimUpdate(float dt)
	{
		throw null;
	}

	public int interactionState;

	public int manufacturingResearchLevel;

	public float mostEnergyAvailable;

	public float curEnergyAvailable;

	public MachineInstanceRef<ProductionTerminalInstance> primary;

	public ProductionTerminalDefinition.ResourceRequirementData[] resourcesRequired;

	public float targetEnergyRequirement;

	public List<MachineInstanceRef<ProductionTerminalInstance>> hvcModules;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static uint GetProductionTerminalByConfig(ProdTerminalConfig config)
	{
		throw null;
	}

	public static HashSet<int> _connectedPowerNetworks;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void PopulateUniqueHVNetworks()
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public int GetConnectedPowerNetwork()
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SetConfig(ProdTerminalConfig config)
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SetConfigList(List<GatedDoorConfiguration> configs)
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void RegisterWithPrimary(in MachineInstanceRef<ProductionTerminalInstance> newPrimary)
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void MarkAsPrimary()
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void MarkAsDiscovered()
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SanitizeInventoryToMatchRequirements()
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void RefreshResourceRequirements()
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public bool CheckForRequiredResources()
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void GetCurCount(int index, out int resId, out int curCount, out int requiredCount)
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void ProcessUpgrade(bool consumeResources = true)
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void ProcessUpgrade(int startingState, bool consumeResources = true)
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static bool ValidateAddResources(ref ProductionTerminalInstance me, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public bool ValidateAddResources(int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static bool AddResources(ref ProductionTerminalInstance me, int resId, out int remainder, int count = 1)
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public bool AddResources(int resId, out int remainder, int count)
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void IMachineInstance<ProductionTerminalInstance>.CopyFrom(in ProductionTerminalInstance src)
	{
		throw null;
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

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override FunctionContainerForMachineInstance<ProductionTerminalInstance> CreateResourceContainerImplementation()
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override MachineTypeEnum GetInstanceType()
	{
		return MachineTypeEnum.ProductionTerminal;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void InitInstance(ref ProductionTerminalInstance newInstance)
	{
		throw null;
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
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public override void LoadStateData(ref ProductionTerminalInstance inst, in SaveState.BuildableSaveData saveData)
	{
		throw null;
	}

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
			throw null;
		}

		public ResourceEnum resourceId
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get => resType == null ? ResourceEnum.None : ResourceEnum.IntToResourceEnum(resType.uniqueId);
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
			throw null;
		}

		public static ProductionTerminalDefinition.StationBonuses Empty { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { throw null; } }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Clear()
		{
			throw null;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Combine(in ProductionTerminalDefinition.StationBonuses other)
		{
			throw null;
		}
	}
}
