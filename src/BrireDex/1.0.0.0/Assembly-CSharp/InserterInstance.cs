using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[System.Serializable]
public struct InserterInstance : IMachineInstance<InserterInstance, InserterDefinition>, IMachineInstance<InserterInstance>, IUntypedMachineInstance
{
	public enum ArmState
	{
		WaitingToGive,

		SwingingToTake,

		WaitingToTake,

		SwingingToGive
	}

	public enum InserterSound
	{
		None,

		Retract,

		Rotate,

		Extend
	}

	[Serializable]
	public class InserterSoundTiming
	{
		public float rotateSoundTime;

		public float extendSoundTime;
	}

	public GridInfo gridInfo;

	public PowerInfo powerInfo;

	public CommonMachineInfo commonInfo;

	public InserterDefinition _myDef;

	public bool isStack;

	public bool isFilter;

	public int armLength;

	public float cyclesPerMinute;

	public bool isBurner;

	public bool isInfinite;

	public InserterSoundTiming rotateToGiveSoundTiming;

	public InserterSoundTiming rotateToTakeSoundTiming;

	public float fuelLeft;

	public bool hasTakeObj;

	public bool takeObjIsConveyor;

	public IMachineInstanceRef takeResourceContainer;

	public int takePortNumber;

	public bool hasGiveObj;

	public bool giveObjIsConveyor;

	public IMachineInstanceRef giveResourceContainer;

	public GenericMachineInstanceRef DEBUG_giveResourceContainer;

	public int givePortNumber;

	public ResourceInfo currentFuelInfo;

	public bool hasFuel;

	public Vector3Int[] connectionSpots;

	public bool hasRegisteredConnections;

	public int currentHeldResType;

	public int currentHeldStackCount;

	public float animState;

	public ArmState armState;

	public InserterSound queuedSound;

	public int filterType;

	public bool needRefreshConnections;

	public int resourceGivenThisFrame;

	public int resourceTakenThisFrame;

	public InserterDefinition myDef
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			throw null;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			throw null;
		}
	}

	public FunctionContainerForMachineInstance<InserterInstance> funcStruct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			throw null;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref CommonMachineInfo GetCommonInfoRef(ref InserterInstance inst)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref GridInfo GetGridInfoRef(ref InserterInstance inst)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref PowerInfo GetPowerInfoRef(ref InserterInstance inst)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public GridInfo GetMyGridInfo()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetMyGridInfo(GridInfo newGridInfo)
	{
		throw null;
	}

	public int numInventories
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			throw null;
		}
	}

	public float curEfficiency
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			throw null;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetGameObjReference(GameObject obj)
	{
		throw null;
	}

	public int maxStackSize
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			throw null;
		}
	}

	public bool isHoldingResource
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			throw null;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CopyFrom(in InserterInstance src)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref Inventory GetFuelInventory()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SimUpdate(float dt)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float UpdateAnimStateForVisData(ref StreamedMachineData<InserterInstance, InserterDefinition> visData, InserterVisuals visualsPrefab)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float ConsumeFuel(float deltaTime)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshHasFuel()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearConnections()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RegisterForConnections()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearPortReference(IMachineInstanceRef newContainerRef, int newPortNum, ref IMachineInstanceRef containerRef, ref int portNum)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshConnections()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CheckConnectionState(int connIndex, int connRot, ref bool targetObjIsConveyor, ref bool hasTargetObj, ref IMachineInstanceRef targetMachineRef, ref int targetPortNumber)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool HasInvalidResource()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateArmState(float deltaState)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool CanGrabAdditionalResources()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CheckForSound(float prevState, float newState)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Take()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Give()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearHeldItem()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetHeldItem(ResourceInfo info)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool CanFeedSelf()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void FeedSelf()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static List<ResourceStack> TakeAll(ref InserterInstance me)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public List<ResourceStack> TakeAll()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static List<ResourceStack> PeekResourcesToTake(ref InserterInstance me)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public List<ResourceStack> PeekResourcesToTake()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static List<ResourceStack> GetAllResourcesOnDeconstruct(ref InserterInstance me)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void IMachineInstance<InserterInstance>.CopyFrom(in InserterInstance src)
	{
		throw null;
	}

	public const int NUM_STACKS_INSERT = 1;
}
