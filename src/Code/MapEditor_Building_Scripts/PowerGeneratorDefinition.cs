/*
 * Simulates one power generator in one of three modes. Crank-driven mode runs a timer that refills
 * and then counts down. Fuel-burning mode applies when the definition uses fuel and pulls fuel one
 * item at a time from the single inventory. Otherwise the generator is always on. SimUpdate
 * advances the active mode each tick, then turns hasFuel into powerRatio, the offered supply and
 * the on display. The add, take and fill methods edit the fuel inventory and recompute hasFuel
 * straight away, so it reflects stock before the next tick.
 */
using System;

[Serializable]
public struct PowerGeneratorInstance : IMachineInstance<PowerGeneratorInstance, PowerGeneratorDefinition>, IMachineInstance<PowerGeneratorInstance>, IUntypedMachineInstance, IInteractable
{
	public PowerGeneratorDefinition myDef { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _myDef; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { _myDef = value; } }

	public FunctionContainerForMachineInstance<PowerGeneratorInstance> funcStruct { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _myDef.funcContainer; } }

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public ref CommonMachineInfo GetCommonInfoRef(ref PowerGeneratorInstance inst)
	{
		return ref inst.commonInfo;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public ref GridInfo GetGridInfoRef(ref PowerGeneratorInstance inst)
	{
		return ref inst.gridInfo;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public ref PowerInfo GetPowerInfoRef(ref PowerGeneratorInstance inst)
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

	/// <summary>
	/// Only one inventory exists, so every inventory access here uses index 0, the fuel store.
	/// </summary>
	public int numInventories { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return 1; } }

	public float curEfficiency { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return powerRatio; } }

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SetGameObjReference(UnityEngine.GameObject obj)
	{
		commonInfo.SetGameObjReference(obj);
	}

	public GenericMachineInstanceRef myMachineRef { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { MachineManager.instance.GetGenericRefFromId(commonInfo.instanceId, out GenericMachineInstanceRef machineRef); return machineRef; } }

	public string interactButtonPromptOverride { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return "CRANK"; } }

	/// <summary>
	/// Interaction is offered only to crank-driven generators; fuel and always-on modes show no
	/// prompt, and Interact does nothing for them.
	/// </summary>
	public bool interactable { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return isCrankDriven; } }

	public bool showHudPrompt { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return interactable; } }

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Interact()
	{
		if (interactable)
		{
			PowerGeneratorDefinition.ActivateCrank(myMachineRef.Cast<PowerGeneratorInstance>());
		}
	}

	public bool isWaterWheelDriven { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return !isCrankDriven && powerInfo.powerOrientation == PowerOrientationEnum.AxleBased; } }

	/// <summary>
	/// Copies every stored field one by one, so a field added to the struct must also be added here
	/// or it will not carry over in copies made through the interface.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void CopyFrom(in PowerGeneratorInstance src)
	{
		gridInfo = src.gridInfo;
		powerInfo = src.powerInfo;
		commonInfo = src.commonInfo;
		_myDef = src._myDef;
		currentFuelInfo = src.currentFuelInfo;
		hasFuel = src.hasFuel;
		isCrankDriven = src.isCrankDriven;
		fuelLeft = src.fuelLeft;
		maxPowerDuration = src.maxPowerDuration;
		curPowerDuration = src.curPowerDuration;
		axleConnector = src.axleConnector;
		powerRatio = src.powerRatio;
		fuelType = src.fuelType;
		fuelAmount = src.fuelAmount;
	}

	public GridInfo gridInfo;
	public PowerInfo powerInfo;

	public CommonMachineInfo commonInfo;

	public PowerGeneratorDefinition _myDef;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public ref Inventory GetFuelInventory()
	{
		return ref commonInfo.inventories[0];
	}

	/// <summary>
	/// Runs one tick: the mode branch updates the timer or the fuel store and sets status, then the
	/// shared tail turns hasFuel into the power ratio, the active flag, the maximum supply and the
	/// on display.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SimUpdate(float dt)
	{
		if (isCrankDriven)
		{
			// A set flag refills the crank timer to full once and is then cleared, so the refill
			// does not repeat on later ticks.
			if (commonInfo.shouldUpdateAnimatorNextUpdate)
			{
				commonInfo.shouldUpdateAnimatorNextUpdate = false;
				curPowerDuration = maxPowerDuration;
			}
			// Counts down and never goes below zero; with maxPowerDuration 10 and dt 0.5, a full
			// timer becomes 9.5.
			curPowerDuration = UnityEngine.Mathf.Max(0f, curPowerDuration - dt);
			RefreshHasFuel();
			commonInfo.status = hasFuel ? MachineStatus.Working : MachineStatus.NeedCranking;
		}
		else if (_myDef.usesFuel)
		{
			ConsumeFuel(dt);
			commonInfo.status = hasFuel ? MachineStatus.Working : MachineStatus.OutOfFuel;
		}
		else
		{
			hasFuel = true;
			commonInfo.status = MachineStatus.Working;
		}

		// The ratio is zero without fuel. Otherwise it is the remaining duration as a fraction of
		// the maximum, clamped to 0..1, or 1 when no maximum is set. For example, 14.7 left of 20
		// gives 0.735.
		powerRatio = !hasFuel ? 0f : maxPowerDuration > 0f ? UnityEngine.Mathf.Clamp01(curPowerDuration / maxPowerDuration) : 1f;
		powerInfo.isActive = hasFuel;
		// Supply is offered only while hasFuel holds; this overwrites the value
		// UpdatePredictedPowerOutput wrote.
		powerInfo.maxSupply = hasFuel ? _myDef.kWPowerConsumption : 0f;
		commonInfo.showAsOn = hasFuel;
	}

	/// <summary>
	/// Burns rate times deltaTime fuel units and returns the amount actually burned, which can be
	/// less when the store runs dry. A definition rate of zero or less falls back to 1 unit per
	/// second.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public float ConsumeFuel(float deltaTime)
	{
		float rate = _myDef.fuelConsumptionRate > 0f ? _myDef.fuelConsumptionRate : 1f;
		float burned = rate * deltaTime;
		// When the current item cannot cover this tick, one item of any type is taken and its
		// fuelAmount is added to the fuel still left. Example: rate 2 and dt 0.5 need 1 unit;
		// fuelLeft 0.4 plus an item worth 30 gives 30.4.
		if (fuelLeft < burned && commonInfo.inventories != null && GetFuelInventory().TakeAvailableRes(out ResourceStack stack, -1, 1))
		{
			fuelType = stack.id;
			currentFuelInfo = GameDefines.instance.resources[stack.id];
			fuelLeft += currentFuelInfo.fuelAmount;
		}

		// The burn never exceeds what is left, so fuelLeft cannot go negative; in the example it
		// drops to 29.4.
		burned = UnityEngine.Mathf.Min(burned, fuelLeft);
		fuelLeft -= burned;
		// Stored as seconds of burn left at the current rate, here 29.4 / 2 = 14.7, which
		// SimUpdate divides by maxPowerDuration to get powerRatio.
		curPowerDuration = fuelLeft / rate;
		RefreshHasFuel();
		return burned;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void RefreshHasFuel()
	{
		// Crank mode counts only the timer; the other modes count fuel left in the burning item or
		// at least one item still in the inventory.
		hasFuel = isCrankDriven ? curPowerDuration > 0f : fuelLeft > 0f || InvContainsAtLeast(1);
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
		return me.AddResources(resId, out remainder, count);
	}

	/// <summary>
	/// Rejects non-fuel resources up front and returns the whole count as remainder; otherwise adds
	/// to the fuel inventory and recomputes hasFuel.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public bool AddResources(int resId, out int remainder, int count)
	{
		if (!ValidateAddResources(resId, 0, out _, AddResourceValidationType.None))
		{
			remainder = count;
			return false;
		}
		bool added = commonInfo.inventories[0].AddResources(resId, out remainder, count);
		RefreshInventoryState();
		return added;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	void IMachineInstance<PowerGeneratorInstance>.CopyFrom(in PowerGeneratorInstance src)
	{
		CopyFrom(in src);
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
			// Empty stacks are skipped. Validation runs only when checkValidity is set and allGood
			// is not, so allGood lets a caller bypass the per-stack fuel check.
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
		// Accepts only resource ids inside the GameDefines resource table whose fuelAmount is
		// above zero; the negated comparison also rejects NaN.
		if (commonInfo.inventories == null || resId < 0 || resId >= GameDefines.instance.resources.Count || !(GameDefines.instance.resources[resId].fuelAmount > 0f))
		{
			return false;
		}
		return commonInfo.inventories[inventoryIndex].CanAddResources(resId);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void RefreshInventoryState()
	{
		// Unlike RefreshHasFuel, this ignores crank mode; for a crank-driven generator the next
		// SimUpdate recomputes hasFuel from the timer.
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

	/// <summary>
	/// SimUpdate reads the isCrankDriven and maxPowerDuration values set here to choose its branch
	/// and compute the ratio.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void UpdatePredictedPowerOutput()
	{
		isCrankDriven = _myDef.isCrankDriven;
		maxPowerDuration = _myDef.powerDuration;
		powerInfo.maxSupply = _myDef.kWPowerConsumption;
	}
}
