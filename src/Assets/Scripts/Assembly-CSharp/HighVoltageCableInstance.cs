/*
 * Serializable per-cable state: grid, power and common machine info, the definition, the cable's
 * length, the port connection at each end, and optional splitter data at each end gated by a bool.
 * The machine-instance interfaces are met by handing out refs into an instance's fields, reporting
 * no inventories and using power satisfaction as efficiency. SimUpdate is empty, so a cable does
 * no per-tick work. CopyFrom copies each stored field, so any new field must also be added there.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

[System.Serializable]
public struct HighVoltageCableInstance : IMachineInstance<HighVoltageCableInstance, HighVoltageCableDefinition>, IMachineInstance<HighVoltageCableInstance>, IUntypedMachineInstance
{
	public GridInfo gridInfo;
	public PowerInfo powerInfo;
	public CommonMachineInfo commonInfo;
	public HighVoltageCableDefinition _myDef;
	public float distance;
	public HVCPortConnection startConn;
	public HVCPortConnection endConn;
	/// <summary>
	/// As a value type, startSplitter always holds some value, so this flag is what marks whether a
	/// start splitter exists; hasEndSplitter plays the same role for endSplitter.
	/// </summary>
	public bool hasStartSplitter;
	public HvcSplitterData startSplitter;
	public bool hasEndSplitter;
	public HvcSplitterData endSplitter;
	public bool previouslyCompletedCondition;
	[System.NonSerialized]
	public static System.Collections.Generic.List<Vector3Int> _cachedCoordList;
	[System.NonSerialized]
	public static System.Collections.Generic.List<int> _cachedConnsList;

	public HighVoltageCableDefinition myDef
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _myDef;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_myDef = value;
		}
	}

	/// <summary>
	/// Read through the definition on each access instead of being kept in the struct.
	/// </summary>
	public FunctionContainerForMachineInstance<HighVoltageCableInstance> funcStruct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return myDef.funcContainer;
		}
	}

	/// <summary>
	/// These ignore the receiver and return refs into the struct passed by ref, so callers can
	/// change the stored instance in place instead of a copy.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref CommonMachineInfo GetCommonInfoRef(ref HighVoltageCableInstance inst) => ref inst.commonInfo;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref GridInfo GetGridInfoRef(ref HighVoltageCableInstance inst) => ref inst.gridInfo;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref PowerInfo GetPowerInfoRef(ref HighVoltageCableInstance inst) => ref inst.powerInfo;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public GridInfo GetMyGridInfo() => gridInfo;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetMyGridInfo(GridInfo newGridInfo) => gridInfo = newGridInfo;

	/// <summary>
	/// A cable holds no items, so it reports zero inventories.
	/// </summary>
	public int numInventories
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return 0;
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

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetGameObjReference(GameObject obj)
	{
		commonInfo.SetGameObjReference(obj);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SimUpdate(float dt)
	{
	}

	/// <summary>
	/// Struct assignment copies the splitters' portConns array references, so source and copy share
	/// those arrays.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CopyFrom(in HighVoltageCableInstance src)
	{
		gridInfo = src.gridInfo;
		powerInfo = src.powerInfo;
		commonInfo = src.commonInfo;
		_myDef = src._myDef;
		distance = src.distance;
		startConn = src.startConn;
		endConn = src.endConn;
		hasStartSplitter = src.hasStartSplitter;
		startSplitter = src.startSplitter;
		hasEndSplitter = src.hasEndSplitter;
		endSplitter = src.endSplitter;
		previouslyCompletedCondition = src.previouslyCompletedCondition;
	}
}
