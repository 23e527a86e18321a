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
}
