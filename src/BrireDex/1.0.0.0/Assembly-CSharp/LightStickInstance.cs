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
			throw null;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			throw null;
		}
	}

	public FunctionContainerForMachineInstance<LightStickInstance> funcStruct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			throw null;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref CommonMachineInfo GetCommonInfoRef(ref LightStickInstance inst)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref GridInfo GetGridInfoRef(ref LightStickInstance inst)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref PowerInfo GetPowerInfoRef(ref LightStickInstance inst)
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
	public void CopyFrom(in LightStickInstance src)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void IMachineInstance<LightStickInstance>.CopyFrom(in LightStickInstance src)
	{
		throw null;
	}
}
