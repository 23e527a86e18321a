/*
 * Machine instance for a lightning rod, holding grid, power and common info plus its definition.
 * The interfaces are met with constant answers: zero inventories, efficiency 1, and an empty
 * SimUpdate, so ticking it changes nothing. CopyFrom assigns the four fields, and the explicit
 * interface method calls it.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public struct LightningRodInstance : IMachineInstance<LightningRodInstance, LightningRodDefinition>, IMachineInstance<LightningRodInstance>, IUntypedMachineInstance
{
	public GridInfo gridInfo;

	public PowerInfo powerInfo;

	public CommonMachineInfo commonInfo;

	public LightningRodDefinition _myDef;

	public LightningRodDefinition myDef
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

	public FunctionContainerForMachineInstance<LightningRodInstance> funcStruct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// Reads through _myDef, so a definition has to be assigned before use.
			return _myDef.funcContainer;
		}
	}

	/// <summary>
	/// Hands back a reference into the instance passed in rather than this one, letting callers
	/// edit a stored struct directly.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref CommonMachineInfo GetCommonInfoRef(ref LightningRodInstance inst)
	{
		return ref inst.commonInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref GridInfo GetGridInfoRef(ref LightningRodInstance inst)
	{
		return ref inst.gridInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref PowerInfo GetPowerInfoRef(ref LightningRodInstance inst)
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
	public void CopyFrom(in LightningRodInstance src)
	{
		gridInfo = src.gridInfo;
		powerInfo = src.powerInfo;
		commonInfo = src.commonInfo;
		_myDef = src._myDef;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void IMachineInstance<LightningRodInstance>.CopyFrom(in LightningRodInstance src)
	{
		CopyFrom(in src);
	}
}
