using System;

[Serializable]
public struct PowerGeneratorInstance : IMachineInstance<PowerGeneratorInstance, PowerGeneratorDefinition>, IMachineInstance<PowerGeneratorInstance>, IUntypedMachineInstance
{
	public PowerGeneratorDefinition myDef { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { throw null; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { throw null; } }

	public FunctionContainerForMachineInstance<PowerGeneratorInstance> funcStruct { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { throw null; } }

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public ref CommonMachineInfo GetCommonInfoRef(ref PowerGeneratorInstance inst)
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public ref GridInfo GetGridInfoRef(ref PowerGeneratorInstance inst)
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public ref PowerInfo GetPowerInfoRef(ref PowerGeneratorInstance inst)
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

	public bool isWaterWheelDriven { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { throw null; } }

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void CopyFrom(in PowerGeneratorInstance src)
	{
		throw null;
	}

	public GridInfo gridInfo;
	public PowerInfo powerInfo;

	public CommonMachineInfo commonInfo;

	public PowerGeneratorDefinition _myDef;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public ref Inventory GetFuelInventory()
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SimUpdate(float dt)
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public float ConsumeFuel(float deltaTime)
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void RefreshHasFuel()
	{
		throw null;
	}

	public ResourceInfo currentFuelInfo;

	public bool hasFuel;

	public bool isCrankDriven;

	public float fuelLeft;

	public float maxPowerDuration;

	public float curPowerDuration;

	public AxleConnector axleConnector;

	public float powerRatio;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static bool AddResources(ref PowerGeneratorInstance me, int resId, out int remainder, int count = 1)
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public bool AddResources(int resId, out int remainder, int count)
	{
		throw null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void IMachineInstance<PowerGeneratorInstance>.CopyFrom(in PowerGeneratorInstance src)
	{
		throw null;
	}

	public int fuelType;

	public int fuelAmount;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public bool InvContainsAtLeast(int count)
	{
		return commonInfo.inventories != null && commonInfo.inventories[0].GetTotalResourceCount() >= count;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public bool InvContainsAtLeast(int resId, int count)
	{
		return commonInfo.inventories != null && commonInfo.inventories[0].HasResources(resId, count);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void FillAvailableFuelStacks(ref System.Collections.Generic.List<ResourceStack> stacks, bool checkValidity, bool allGood)
	{
		for (int i = 0; i < stacks.Count; i++)
		{
			ResourceStack stack = stacks[i];
			if (stack.count <= 0 || (checkValidity && !allGood && !ValidateAddResources(stack.id, 0, out _, AddResourceValidationType.InserterResTypeCompatibility)))
			{
				continue;
			}
			commonInfo.inventories[0].AddResources(stack.id, out int remainingCount, stack.count);
			stack.count = remainingCount;
			stacks[i] = stack;
		}
		RefreshInventoryState();
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public bool ValidateAddResources(int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
	{
		slotNum = 0;
		if (commonInfo.inventories == null || resId < 0 || resId >= GameDefines.instance.resources.Count || !(GameDefines.instance.resources[resId].fuelAmount > 0f))
		{
			return false;
		}
		return commonInfo.inventories[inventoryIndex].CanAddResources(resId);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void RefreshInventoryState()
	{
		hasFuel = fuelLeft > 0f || InvContainsAtLeast(1);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public System.Collections.Generic.List<ResourceStack> TakeAll(bool actuallyTake)
	{
		if (commonInfo.inventories == null)
		{
			return new System.Collections.Generic.List<ResourceStack>();
		}
		var stacks = commonInfo.inventories[0].TakeAllResources(!actuallyTake);
		RefreshInventoryState();
		return stacks;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public bool TakeAvailableRes(out ResourceStack stack, int filterType, int maxCount)
	{
		stack = default;
		if (commonInfo.inventories == null || !commonInfo.inventories[0].TakeAvailableRes(out stack, filterType, maxCount))
		{
			return false;
		}
		RefreshInventoryState();
		return true;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void UpdatePredictedPowerOutput()
	{
		isCrankDriven = _myDef.isCrankDriven;
		maxPowerDuration = _myDef.powerDuration;
		powerInfo.maxSupply = _myDef.kWPowerConsumption;
	}
}
