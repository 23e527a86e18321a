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
			throw null;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			throw null;
		}
	}

	public FunctionContainerForMachineInstance<LightningRodInstance> funcStruct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			throw null;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref CommonMachineInfo GetCommonInfoRef(ref LightningRodInstance inst)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref GridInfo GetGridInfoRef(ref LightningRodInstance inst)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref PowerInfo GetPowerInfoRef(ref LightningRodInstance inst)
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

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SimUpdate(float dt)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CopyFrom(in LightningRodInstance src)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void IMachineInstance<LightningRodInstance>.CopyFrom(in LightningRodInstance src)
	{
		throw null;
	}
}
