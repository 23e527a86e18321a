using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// This struct contains all the information needed to simulate something and we will create a list of these to avoid GC allocations and have a nice cache friendly memory layout.<para />
/// </summary>
[System.Serializable]
public struct DrillInstance : IMachineInstance<DrillInstance, DrillDefinition>
{
    /// <summary>
    /// Static, so it scales the dig rate of every drill at once.
    /// </summary>
    public static float miningSpeedMultiplier = 1.0f;
    /// <summary>
    /// The slot indices must stay below numInventories, which is 2.
    /// </summary>
    public const int outputInventorySlot = 0;
    public const int fuelInventorySlot = 1;

    public GridInfo gridInfo;                                   //The transforms, gridposition, ect. of this living machine.
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;

    public DrillDefinition _myDef;                              //The definition of this machine
    public DrillDefinition myDef { [MethodImpl(MethodImplOptions.NoInlining)] get { return _myDef; } [MethodImpl(MethodImplOptions.NoInlining)] set { _myDef = value; } }

    public ResourceInfo targetResource;
    public ResourceInfo currentFuelInfo;
    /// <summary>
    /// Dig progress. Each digPower of it spent digs one chunk.
    /// </summary>
    public float progress;

    public bool hasFuel;
    public float fuelLeft;

    public float digRate;

    public float explosiveCooldown;
    public int digPower;

    //Directional Drilling Variables
    public int maxCoordIndex;
    public Vector3Int digDimensions;
    public List<Vector3Int> triedCoordinates;
    public List<VoxelMaterial> triedVoxels;
    public bool isOn;

    //State Tracking
    public DrillStatus invalidVoxelType;

    //Non-serialized Mutables
    public Vector3Int currentCoordinate;
    public int coordIndex;
    public int digDepth;
    public float stretchAmount;
    public int lastFuel;
    public int lastOutputResource;
    public int lastOutputAmount;
    public bool queuedBlast;
    public float targetDrillLength;
    public VoxelMaterial voxTypeDiggingNow;

	/// <summary>
	/// These accessors take the instance by ref, so callers change the stored struct, not a copy.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)] public ref CommonMachineInfo GetCommonInfoRef(ref DrillInstance inst) { return ref inst.commonInfo;}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref GridInfo GetGridInfoRef(ref DrillInstance inst)
	{
		return ref inst.gridInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref PowerInfo GetPowerInfoRef(ref DrillInstance inst)
	{
		return ref inst.powerInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public GridInfo GetMyGridInfo()
	{
		return this.gridInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetMyGridInfo(GridInfo newGridInfo)
	{
		this.gridInfo = newGridInfo;
	}

	public int numInventories
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return 2;
		}
	}

	public float curEfficiency
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return powerInfo.powerSatisfaction;
		}
	}

	public FunctionContainerForMachineInstance<DrillInstance> funcStruct { [MethodImpl(MethodImplOptions.NoInlining)] get; }


	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetGameObjReference(GameObject obj)
	{ 
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CopyFrom(in DrillInstance src)
	{
		commonInfo = src.commonInfo;
		gridInfo = src.gridInfo;
		targetResource = src.targetResource;
		currentFuelInfo = src.currentFuelInfo;
		progress = src.progress;

		hasFuel = src.hasFuel;
		fuelLeft = src.fuelLeft;

		digRate = src.digRate;

		explosiveCooldown = src.explosiveCooldown;
		digPower = src.digPower;

		//Directional Drilling Variables
		maxCoordIndex = src.maxCoordIndex;
		digDimensions = src.digDimensions;
		// The lists are shared by reference, so source and copy add to the same tried lists.
		triedCoordinates = src.triedCoordinates;
		triedVoxels = src.triedVoxels;
		isOn = src.isOn;

		powerInfo = src.powerInfo;

		//State Tracking
		invalidVoxelType = src.invalidVoxelType;

		//Non-serialized Mutables
		currentCoordinate = src.currentCoordinate;
		coordIndex = src.coordIndex;
		digDepth = src.digDepth;
		stretchAmount = src.stretchAmount;
		lastFuel = src.lastFuel;
		lastOutputResource = src.lastOutputResource;
		lastOutputAmount = src.lastOutputAmount;
		queuedBlast = src.queuedBlast;
		targetDrillLength = src.targetDrillLength;
		voxTypeDiggingNow = src.voxTypeDiggingNow;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void IMachineInstance<DrillInstance>.CopyFrom(in DrillInstance src)
	{
		CopyFrom(in src);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref Inventory GetOutputInventory()
	{
		// Returned by ref, so callers change the stored inventory, not a copy.
		return ref commonInfo.inventories[outputInventorySlot];
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref Inventory GetFuelInventory()
	{
		return ref commonInfo.inventories[fuelInventorySlot];
	}

	public bool hasResourcesToDrill
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			//Order of operations is important here. We want to try to return naively on the quickest possible condition before trying the slow thing.
			if (GetOutputInventory().IsFull() || queuedBlast || powerInfo.curPowerStatus != MachinePowerState.Powered || !hasFuel)
				return false;
			//If we get here, we would like to dig as soon as possible, but we need to have something to dig
			return !commonInfo.groundOre.IsNone();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ResetDigProgress()
	{
		progress = 0.0f;
	}

	/// <summary>
	/// The order matters: each early return sets the status it reports. Fuel is burned before the
	/// extend check, so a drill that is still extending uses fuel.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
    public void SimUpdate(float dt)
	{
        if (powerInfo.curPowerStatus != MachinePowerState.Powered)
        {
            commonInfo.status = MachineStatus.OutOfPower;
            return;
        }
        if (queuedBlast)
        {
            commonInfo.status = MachineStatus.BlastedExplosive;
            return;
        }

        float powerEfficiency = powerInfo.powerSatisfaction;

		// After a blast the cooldown drains by raw dt, not scaled by power.
		if (explosiveCooldown > 0.0f)
        {
            commonInfo.status = MachineStatus.BlastedOre;
            explosiveCooldown -= dt;
            return;
        }

        //Attempt to consume fuel for us to produce resources.
        float curFuel = ConsumeFuel(dt * powerEfficiency);

        // This is the definition's efficiency, applied on top of the power efficiency.
        float myEfficiency = myDef.efficiency;

        //If we can't actually digress, we're going to return out of here, but, we still want to show some animation.
        if (UpdateDrillLength(ref dt))
        {
            commonInfo.status = MachineStatus.Extending;
            return;
        }

        if (!hasFuel)
        {
            commonInfo.status = MachineStatus.OutOfFuel;
            return;
        }

        if (hasResourcesToDrill)
		{
			//Destroy the chunk of metal we're currently mining. Set this ore as mining, we should only be here if the minigrid is filled with drillable ore.
			commonInfo.status = MachineStatus.Mining;

            //while dig progress surpasses whatever multiple of DIG POWER, subtract one single instance of DIG POWER and Consume a chunk worth of power

            float curDigRate = digRate;

            // ShouldBeOn can advance currentCoordinate, shrink digDimensions or switch the drill
            // off before Dig runs.
            if (ShouldBeOn())
            {
                curDigRate *= curEfficiency * myEfficiency * miningSpeedMultiplier;
                // For example, digRate 2, every factor 1 and dt 0.5 add 1 to progress.
                progress += (powerInfo.currentConsumptionKw / powerInfo.maxConsumptionKw) * curDigRate * dt;
                Dig();
            }

			// Progress is capped at outputCapacity minus efficiency. For example, capacity 10 and
			// efficiency 1 cap it at 9.
			progress = Mathf.Clamp(progress, 0.0f, myDef.outputCapacity - myEfficiency);

            return;
        }
        else
        {
            ResetDigProgress();
            // With no ore at the current coordinate the status is DepletedOfOre. Otherwise the
            // output is taken to be full.
            if (TargetOre().IsNone())
                commonInfo.status = MachineStatus.DepletedOfOre;
            else
                commonInfo.status = MachineStatus.OutputFull;
            return;
        }

	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool AddResources(ref DrillInstance me, int resId, out int remainder, int count = 1)
	{
		// Always adds to the output slot.
		return ResourceContainer.AddResourcesToInventory(ref me.commonInfo.inventories[outputInventorySlot], resId, out remainder, count);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ValidateAddResources(ref DrillInstance me, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
	{
		// Always checks the output slot with validation type None, whatever index and type are
		// passed.
		return ResourceContainer.ValidateAddResources(ref me.commonInfo.inventories[outputInventorySlot], resId, out slotNum, AddResourceValidationType.None);
	}

	/// <summary>
	/// Returns true while the arm still has to extend toward its target. SimUpdate then skips
	/// digging for that tick.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool UpdateDrillLength(ref float dt)
	{
		float curStretchAmount = stretchAmount;
		int maxIndex = digDimensions.x * digDimensions.y * digDimensions.z;

		float miningTimeRatio = progress / myDef.digTime;
		// Length in layers: dug layers, plus this layer's coordinate fraction, plus progress over
		// digTime. For example, depth 1, index 2 of 8 and half the digTime give 1 + 0.25 + 0.5 =
		// 1.75.
		targetDrillLength = (digDepth) + (coordIndex / (float) maxIndex) + miningTimeRatio;
		stretchAmount = targetDrillLength;
		// The length one coordinate step back. At index 0 it falls below digDepth.
		float prevDrillLength = digDepth + (coordIndex - 1) / (float)maxIndex;


		if (targetDrillLength > prevDrillLength)
		{
            //If we're digging already, don't waste fuel extending
			if (hasResourcesToDrill)
				return false;

			// For example, z 2, maxIndex 8 and dt equal to drillExtendTime extend the arm by 0.25.
			float newStretchAmount = curStretchAmount + (dt / myDef.drillExtendTime) * (digDimensions.z) / maxIndex;
			if (targetDrillLength <= newStretchAmount)
			{
				stretchAmount = Mathf.Clamp(newStretchAmount, 0, prevDrillLength);
				return false;
			}
			else
			{
				stretchAmount = targetDrillLength;
				return true;
			}
		}
		else
		{
			// Retracts at twice the extend scaling, held between the target and one step past the
			// current index.
			stretchAmount = Mathf.Clamp(curStretchAmount - (dt / myDef.drillRetractTime) * 2*digDimensions.z / maxIndex, targetDrillLength, digDepth + (coordIndex + 1) / (float) maxIndex);
			return false;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ResourceInfo TargetOre()
	{
		ResourceInfo targetOre = VoxelManager.instance.QueryOre(currentCoordinate);
		return targetOre;
	}

	/// <summary>
	/// With an override, digs that many chunks regardless of progress, resetting progress and
	/// moving on after each. Otherwise progress is spent in digPower units.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Dig(int numberOfChunksOverride = 0)
	{
		//Try to snag a chunk from the Ore Map
		var voxelMan = VoxelManager.instance;

		if (numberOfChunksOverride > 0)
		{
			for (int i = 0; i < numberOfChunksOverride; i++)
			{
				if (GetOutputInventory().IsFull())
					break;

				voxelMan.Dig(currentCoordinate, commonInfo.inventories[outputInventorySlot], myDef, voxTypeDiggingNow);
				ResetDigProgress();
				GetNextCoord();
			}
			return;
		}

		// Stops when the output is full, and keeps the rest of the progress for later.
		while (progress >= myDef.digPower && !GetOutputInventory().IsFull())
		{
			var isOreDepleted = voxelMan.Dig(currentCoordinate, commonInfo.inventories[outputInventorySlot], myDef, voxTypeDiggingNow);

			progress -= myDef.digPower;
            // The coordinate advances only when the voxel reports depletion, and any leftover
            // progress is dropped then.
            if (isOreDepleted)
            {
                GetNextCoord();
                ResetDigProgress();
            }
		}

    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ConsumeExplosives(out int explosivesConsumed)
    {
        // Nothing happens unless the cooldown is positive.
        float chunk = explosiveCooldown / myDef.digPower;
        if (chunk > 0)
        {
			ref var output = ref GetOutputInventory();

			//Cooldown after blast before it actually adds ore
			explosiveCooldown -= myDef.digRate * curEfficiency;

			//Make sure there's no overflow. Leftover cooldown goes into the cooldown for the next ore chunk
			explosivesConsumed = (int)explosiveCooldown / myDef.digPower;
			// For example, cooldown 25 with digPower 10 gives 2 consumed and 5 left over.
			float leftOverCooldown = explosiveCooldown - explosivesConsumed * myDef.digPower;
			ResourceContainer.AddResourcesToInventory(ref output, TargetOre().uniqueId, out int remainder, explosivesConsumed);
			int consumedAmountOfOre = explosivesConsumed - remainder;
			// If the output could not take all of it, the next cooldown is a full digPower.
			if (remainder > 0)
				leftOverCooldown = myDef.digPower;

			//Return extra particles to stash
			if (leftOverCooldown <= 0)
            {
				// Puts the chunks that did not fit back through the voxel dig, only when no
				// cooldown is left over.
				for (int i = 0; i < remainder; i++)
				{
					ResourceInfo targetOre = TargetOre();
					// Stops as soon as the current coordinate has no ore.
					if (targetOre.uniqueId == 0)
						break;

					VoxelMaterial voxelType = VoxelManager.instance.GetVoxelType(TargetOre(), currentCoordinate, false);
					VoxelManager.instance.Dig(currentCoordinate, null, myDef, voxelType);
				}
			}

			explosiveCooldown = leftOverCooldown;

			// True only if at least one ore reached the output.
			return consumedAmountOfOre > 0; 
        }
        explosivesConsumed = 0;
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float ConsumeFuel(float deltaTime)
    {
		ref Inventory fuelInv = ref GetFuelInventory();

		// Records the slot count, not a fuel amount.
		lastFuel = fuelInv.numSlots;

        // An empty inventory burns nothing this tick and returns the stored fuelLeft.
        if (fuelInv.IsEmpty())
        {
			RefreshHasFuel();
			return fuelLeft;
		}

		// The first fuel type seen is kept for later ticks.
		currentFuelInfo ??= fuelInv.GetAllResourcesInInv()[0].info;
		// Whole items needed to top up to one consumption rate. For example, rate 10, fuelLeft 3
		// and fuelAmount 4 give ceil(7/4) = 2.
		int neededFuel = Mathf.CeilToInt((myDef.fuelConsumptionRate - fuelLeft) / currentFuelInfo.fuelAmount); //From first principles... We need to add at-least the difference.

        ResourceInfo possibleFuel = currentFuelInfo;

		if (neededFuel > 0)
		{ //do fuel things if it runs out

			bool moreFuelNeeded = true;

			for (int slotNum = 0; slotNum < fuelInv.numSlots; slotNum++)
            {
				ResourceInfo curInvInfo = fuelInv.myStacks[slotNum].info;
                // An empty slot of the current type, or no current type, adopts this slot's type.
                if (possibleFuel.IsNone() || (curInvInfo.uniqueId == possibleFuel.uniqueId && fuelInv.myStacks[slotNum].count == 0))
                    possibleFuel = curInvInfo;
                else if (curInvInfo.uniqueId != possibleFuel.uniqueId) //Fuel has been exhausted we need to find more
                {
					Debug.LogError($"Shouldn't get here?");
                    moreFuelNeeded = true;
                    break;
                }

				ref ResourceStack curSlot = ref fuelInv.myStacks[slotNum];

                // Takes from each slot in order until the need is met.
                int toRemove = Mathf.Min(neededFuel, curSlot.count);
                curSlot.count -= toRemove;
                neededFuel -= toRemove;
                if (neededFuel <= 0)
                {
                    fuelLeft = 0.0f;
                    moreFuelNeeded = false;
                    break;
                }
			}
			if (fuelInv.numSlots == 0)
				moreFuelNeeded = true;

			neededFuel *= -1; //go back to fuel cal

			if (moreFuelNeeded)
			{
				ResourceInfo bestItem = MachineManager.instance.FindBestFuelSource(commonInfo, typeof(DrillDefinition).Name);
				// No usable fuel type anywhere, so the tick ends with no fuel.
				if (bestItem.IsNone() || !(bestItem.fuelAmount > 0))
				{
					RefreshHasFuel();
                    return 0.0f;
				}

				if (Player.instance.inventory != null)
				{
					PlayerInventory inv = Player.instance.inventory;
					// Half the capacity, rounded down to a multiple of 50, with at least 50. For
					// example, capacity 230 gives 115 and then 100.
					var needed = fuelInv.ResourceCapacity() / 2;
					needed -= (needed % 50);

					if (needed <= 50) //Cache number of resources we need to take
					{
						needed = 50;
					}

					if (inv.RemoveResource(bestItem.uniqueId, needed))
					{
						// needed is reused for the amount that did not fit, and that amount goes
						// back to the player.
						ResourceContainer.AddResourcesToInventory(ref fuelInv, bestItem.uniqueId, out needed, needed);
						if (needed > 0)
							ResourceContainer.AddResourcesToInventory(ref inv, bestItem.uniqueId, out _, needed);
					}

					// Any overflow ends the tick with no fuel left.
					if (needed > 0)
					{
						fuelLeft = 0.0f;
						return 0.0f;
					}
				}


				possibleFuel = bestItem;


				// Truncated item count for one consumption rate. For example, rate 10 and
				// fuelAmount 4 give 2.
				int neededResourcesFromPlayerInventory = (int) ((myDef.fuelConsumptionRate) / possibleFuel.fuelAmount);
				// Above one stack, only whole stacks are taken and the remainder stays with the
				// player.
				if (neededResourcesFromPlayerInventory > possibleFuel.maxStackCount)
				{
					int remainder = neededResourcesFromPlayerInventory % possibleFuel.maxStackCount;
					PlayerInventory inv = Player.instance.inventory;
					bool addItemsToInventory = inv.RemoveResource(possibleFuel.uniqueId, neededResourcesFromPlayerInventory - remainder);

					if (addItemsToInventory)
					{
						ResourceContainer.AddResourcesToInventory(ref fuelInv, possibleFuel.uniqueId, out int newRemainder,(int) (neededResourcesFromPlayerInventory - remainder));
						if (newRemainder > 0)
							ResourceContainer.AddResourcesToInventory(ref inv, possibleFuel.uniqueId, out _, newRemainder);

						if (addItemsToInventory)
						{
							// For example, 250 needed with stack 100 gives a remainder of 50. If
							// all 200 fit with fuelAmount 2, the result is 200*2 + 50 = 450,
							// before the cap below.
							float drilledFuelLeft = ((neededResourcesFromPlayerInventory - remainder - newRemainder) * possibleFuel.fuelAmount) + remainder;
							fuelLeft = drilledFuelLeft;
							lastFuel = fuelInv.numSlots;
							RefreshHasFuel();
                            // Capped at one consumption rate.
                            fuelLeft = Mathf.Min(fuelLeft, myDef.fuelConsumptionRate);
                            neededFuel = (int) ((myDef.fuelConsumptionRate - fuelLeft) / possibleFuel.fuelAmount); //Extra amount allotted for going down a level, in fuel cal amount

                        }
						else
						{
							ResourceContainer.AddResourcesToInventory(ref inv, possibleFuel.uniqueId, out _, neededResourcesFromPlayerInventory);
							RefreshHasFuel();
							return 0.0f;
                        }
					}
					else
					{
						RefreshHasFuel();
						return 0.0f;
					}

				}
				else
				{
					PlayerInventory inv = Player.instance.inventory;
					bool addItemsToInventory = inv != null && inv.RemoveResource(possibleFuel.uniqueId, neededResourcesFromPlayerInventory);

					if (addItemsToInventory)
					{
						ResourceContainer.AddResourcesToInventory(ref fuelInv, possibleFuel.uniqueId, out int newRemainder, neededResourcesFromPlayerInventory);

						if (addItemsToInventory)
						{
							fuelLeft = neededResourcesFromPlayerInventory * possibleFuel.fuelAmount; ;
							lastFuel = fuelInv.numSlots;
							RefreshHasFuel();
                            fuelLeft = Mathf.Min(fuelLeft, myDef.fuelConsumptionRate);
                            neededFuel = (int)((myDef.fuelConsumptionRate - fuelLeft) / possibleFuel.fuelAmount); //Extra amount allotted for going down a level, in fuel cal amount

                        }
						else
						{
							ResourceContainer.AddResourcesToInventory(ref inv, possibleFuel.uniqueId, out _, neededResourcesFromPlayerInventory);
							RefreshHasFuel();
							return 0.0f;
                        }
					}
					else
					{
						RefreshHasFuel();
						return 0.0f;
					}
				}
			}
		}

		fuelLeft -= deltaTime; //bring below 0 to recalc

		float ret = 0.0f;

		//do fuel calculations for more fuel
		if (fuelLeft < 0 && hasFuel)
		{
			//Get the leftover fuel and subtract it from this tick's rate
			float burnedDelta = fuelLeft * -1;
			// The overshoot carries into the next item, using at least 1. For example, fuelAmount
			// 5 and fuelLeft -0.5 give 4.5.
			fuelLeft = Mathf.Max(1, possibleFuel.fuelAmount) - burnedDelta;
			ret = possibleFuel.fuelAmount;

			// fuelAmount times rate over fuelAmount, which equals the consumption rate.
			return ret * ((myDef.fuelConsumptionRate / possibleFuel.fuelAmount)); ;
		}

		RefreshHasFuel();

		// While fuel remains, returns 1 rather than an amount.
		return 1.0f;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public UnityEngine.Vector3Int GetForwardCenterPos()
    { //Eventually we should cache this but  we're making this a struct so no can't do. Eventually we'll make a container class for some things
        Vector3Int grid = gridInfo.gridMin;
        // Half a cell in front of the drill's cell centre, along its rotation.
        Vector3 vec = new Vector3(grid.x, grid.y + 0.5f, grid.z) + new Vector3(0.5f, 0.0f, 0.5f) + VectorUtils.AngleTimesQuaternion(gridInfo.rotationIndex) * Vector3.forward*0.5f;
        Vector3Int intpos = Vector3Int.FloorToInt(vec);
        // y and z are swapped in the result.
        return new Vector3Int(intpos.x, intpos.z, intpos.y);
    }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Vector3Int GetCoordAt(int index)
    {
        int xLength = digDimensions.x;
        int yLength = digDimensions.y;
        int zLength = digDimensions.z;

		return new Vector3Int(
			(int)Mathf.Floor(index % xLength),
            (int)Mathf.Floor((index / xLength) % yLength),
            (int)Mathf.Floor(index / (xLength*yLength))
		);
    }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void GetNextCoord()
    {
        coordIndex++;
        // Wraps to 0 after the last coordinate. digDepth is not changed here.
        coordIndex %= (digDimensions.x * digDimensions.y * digDimensions.z);
        // The local coordinate is rotated by the drill's rotation and rounded before gridMin is
        // added.
        currentCoordinate = gridInfo.gridMin + Vector3Int.RoundToInt(VectorUtils.AngleTimesQuaternion(gridInfo.rotationIndex) * (Vector3)GetCoordAt(coordIndex));
    }


	[MethodImpl(MethodImplOptions.NoInlining)]
	//Returns true if the machine should be on.
	public bool ShouldBeOn()
    {
		int maxIndex = digDimensions.x * digDimensions.y * digDimensions.z;

        //Is there even ore on the machine. If not, it shouldn't be on no matter what.
        if (commonInfo.groundOre.IsNone())
            return false;

        //Does this machine come equipped with an auto shutoff?
        if (myDef.isAutomatic)
        {
            //If we've gone through every directional coordinate for resources, and we are on our initial pass, meaning we're on layer zero.
            if (triedCoordinates.Count >= maxIndex && digDepth <= 0)
            {
                //Reset our track of directional coordinates
                triedCoordinates.Clear();

				//A metric we need compare to be able to say the drill layer needs to be retarded. negative means that the minigrid is more depleted and needs to be updated.
				int triedVoxelSum = 0;
				// The sum of tried voxel ids, compared against Host's id below.
				for (int i = 0; i < triedVoxels.Count; i++)
					triedVoxelSum += triedVoxels[i].uniqueId;

				triedVoxels.Clear();

                //Set the flag that we're turning off that notes a chunk wasn't being found any further.
                //If this macine has no ore beneath it and is automated, we set this flag such that the ontick function will turn the machine back on if it lands on new ore
                if (commonInfo.groundOre.IsNone() || digDimensions.z <= 1 || triedVoxelSum == VoxelMaterial.Host.uniqueId && digDimensions.z == 1) //If there's no change in the dig dimensions when we shut down, shut down for good. Otherwise, update the length.
                {
                    // The auto shutoff turns the drill off and marks it Automated.
                    isOn = false;
                    commonInfo.status = MachineStatus.Automated;
                    return false;
                }
                // Otherwise one z layer is dropped from the dig area and the scan goes on.
                digDimensions.z -= 1;
            }
        }

        if (hasResourcesToDrill)
        {
            var voxelManager = VoxelManager.instance;

            ref ResourceInfo curInfo = ref commonInfo.groundOre;

            voxTypeDiggingNow = voxelManager.GetVoxelType(curInfo, currentCoordinate);

            Vector3Int coord;

            // Scans at most maxIndex coordinates, skipping air. Each non-air coordinate that is
            // not dug is recorded as tried.
            for (int index = 0; index < maxIndex; index++)
            {
                //Find Next uncollected coordinate
                coord = currentCoordinate;

                var voxType = voxelManager.GetVoxelType(curInfo, coord);

                if (voxType != VoxelMaterial.Air)
                {
                    invalidVoxelType = commonInfo.GetDrillStatus(voxType);
                    // Returns true without advancing only for an untried coordinate whose ore
                    // matches the ground ore.
                    if (!triedCoordinates.Contains(currentCoordinate) && curInfo.uniqueId == TargetOre().uniqueId)
                         return true;
                    triedCoordinates.Add(coord);
                    triedVoxels.Add(voxType);
                    GetNextCoord();
                    // A null delegate is skipped.
                    funcStruct.refreshInventoryState?.Invoke(ref this);
                    // After recording a tried coordinate it returns isOn, so a drill that was
                    // switched off stays off.
                    return isOn;
                }

                GetNextCoord();
                funcStruct.refreshInventoryState?.Invoke(ref this);
            }
        }

        return false;
    }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshHasFuel()
    {
        // hasFuel follows the status and is false only while the status is OutOfFuel.
        hasFuel = commonInfo.status != MachineStatus.OutOfFuel;
    }
}
