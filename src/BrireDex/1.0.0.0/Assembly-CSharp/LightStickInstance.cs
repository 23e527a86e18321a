/*
 * Machine instance for a light stick, carrying grid, power and common info plus its definition. It
 * meets the machine interfaces with fixed answers: no inventories, efficiency 1, and a SimUpdate
 * that does nothing, so the simulation leaves it unchanged each tick. CopyFrom copies the four
 * fields, and the explicit interface method forwards to it.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public struct LightStickInstance : IMachineInstance<LightStickInstance, LightStickDefinition>, IMachineInstance<LightStickInstance>, IUntypedMachineInstance
{
	public GridInfo gridInfo;

	public PowerInfo powerInfo;

	public CommonMachineInfo commonInfo;

	public LightStickDefinition _myDef;

	public LightStickDefinition myDef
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

	public FunctionContainerForMachineInstance<LightStickInstance> funcStruct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// Reads through _myDef, so the definition must be assigned first.
			return _myDef.funcContainer;
		}
	}

	/// <summary>
	/// Returns a reference into the passed instance, not this one, so a stored struct can be
	/// changed in place.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref CommonMachineInfo GetCommonInfoRef(ref LightStickInstance inst)
	{
		return ref inst.commonInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref GridInfo GetGridInfoRef(ref LightStickInstance inst)
	{
		return ref inst.gridInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref PowerInfo GetPowerInfoRef(ref LightStickInstance inst)
	{
		return ref inst.powerInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public GridInfo GetMyGridInfo()
	{
		return gridInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetMyGridInfo(GridInfo newGridInfo)
	{
		gridInfo = newGridInfo;
	}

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
			return 1f;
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

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CopyFrom(in LightStickInstance src)
	{
		gridInfo = src.gridInfo;
		powerInfo = src.powerInfo;
		commonInfo = src.commonInfo;
		_myDef = src._myDef;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void IMachineInstance<LightStickInstance>.CopyFrom(in LightStickInstance src)
	{
		CopyFrom(in src);
	}
}
