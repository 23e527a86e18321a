/*
 * Holds runtime state for one transit pole. The pole keeps an upstream and a downstream cable and
 * presents them as front and back according to isFrontSameAsUpstream. It stretches the pole mesh
 * to a height, and aligns three up and three down crossbars to a cable's end rotations and
 * offsets. The depot queries are fixed: HasDepot reports false, GetPrimaryDepot returns an empty
 * ref, and the secondary depot comes from the front cable; SimUpdate does nothing.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public partial struct TransitPoleInstance : IMachineInstance<TransitPoleInstance, TransitPoleDefinition>, IMachineInstance<TransitPoleInstance>, IUntypedMachineInstance
{
	public GridInfo gridInfo;

	public PowerInfo powerInfo;

	public CommonMachineInfo commonInfo;

	public TransitPoleDefinition _myDef;

	public MachineInstanceRef<TransitCableInstance> downstreamCable;

	public MachineInstanceRef<TransitCableInstance> upstreamCable;

	public bool isFrontSameAsUpstream;

	public int myHeight;

	public Area area;

	public bool hasCollider;

	public TransitPoleDefinition myDef
	{
		[MethodImpl(MethodImplOptions.NoInlining)]	get
		{
			return _myDef;
		}	[MethodImpl(MethodImplOptions.NoInlining)]	set
		{
			_myDef = value;
		}
	}

	public FunctionContainerForMachineInstance<TransitPoleInstance> funcStruct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return CreateResourceContainerImplementationStatic();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref CommonMachineInfo GetCommonInfoRef(ref TransitPoleInstance inst)
	{
		return ref inst.commonInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref GridInfo GetGridInfoRef(ref TransitPoleInstance inst)
	{
		return ref inst.gridInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref PowerInfo GetPowerInfoRef(ref TransitPoleInstance inst)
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
			// One inventory per definition entry.
			return myDef.myInventories.Length;
		}
	}

	public float curEfficiency
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// Efficiency follows the power satisfaction.
			return powerInfo.powerSatisfaction;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetGameObjReference(GameObject obj)
	{
		commonInfo.refGameObj = obj;
		// Resets all three crossbar pairs to the pivot offset. These transforms belong to the
		// shared definition, so every pole using it sees the change.
		for (int i = 0; i < 3; i++)
		{
			myDef.visuals.cableCrossbarDown[i].transform.localPosition = myDef.polePivotOffset;
			myDef.visuals.cableCrossbarUp[i].transform.localPosition = myDef.polePivotOffset;
		}
	}

	public MachineInstanceRef<TransitCableInstance> frontCable
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// When isFrontSameAsUpstream is true, front is upstream and back is downstream; when
			// false they swap.
			if (!isFrontSameAsUpstream)
			{
				return downstreamCable;
			}
			return upstreamCable;
		}
	}

	public MachineInstanceRef<TransitCableInstance> backCable
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (!isFrontSameAsUpstream)
			{
				return upstreamCable;
			}
			return downstreamCable;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CopyFrom(in TransitPoleInstance src)
	{
		UnityEngine.Debug.LogError("This function is not supported: " + nameof(CopyFrom));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetHeight(int newHeight)
	{
		// Scales the first row's PolePivot in y by (newHeight - height + 1): stored height 3 and
		// new height 5 multiply the scale by 3. The stored height becomes newHeight - 0.1
		// truncated, which is newHeight - 1 for heights of 1 or more.
		PolePivot polePivot = commonInfo.refGameObj.GetComponent<MachineGridObjectLinkDefinition>().myObjsRow1[0][0].GetComponent<PolePivot>();
		polePivot.transform.localScale = new Vector3(polePivot.transform.localScale.x, polePivot.transform.localScale.y * ((float)newHeight - polePivot.height + 1f), polePivot.transform.localScale.z);
		polePivot.height = (int)((float)newHeight - 0.1f);
		myHeight = newHeight;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public MachineInstanceRef<TransitCableInstance> GetOtherCable(uint instanceId)
	{
		// Returns the back cable when its id differs from instanceId, else the front cable when
		// valid and different. Otherwise it returns an empty ref, also when no back cable exists
		// even if a front cable does.
		if (backCable.IsValid())
		{
			if (backCable.Get().commonInfo.instanceId != instanceId)
			{
				return backCable;
			}
			if (frontCable.IsValid() && frontCable.Get().commonInfo.instanceId != instanceId)
			{
				return frontCable;
			}
		}
		return new MachineInstanceRef<TransitCableInstance>();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshPivots(MachineInstanceRef<TransitCableInstance> cableRef, bool isDownstream)
	{
		// flag is true when the given cable is the back cable; isDownstream holds only for cables
		// whose definition uses the single-hanger visual. Each crossbar pair is reset and the
		// cable's pooled visual info updated. One crossbar then gets the cable's start rotation
		// and offset and the other its end, with the two swapped when flag is set.
		bool flag = cableRef.Get().commonInfo.instanceId == backCable.Get().commonInfo.instanceId;
		isDownstream = isDownstream && cableRef.Get().myDef.IsSingleHangerVisual();
		for (int i = 0; i < 3; i++)
		{
			myDef.visuals.cableCrossbarUp[i].transform.localRotation = Quaternion.identity;
			myDef.visuals.cableCrossbarUp[i].transform.localPosition = myDef.polePivotOffset;
			myDef.visuals.cableCrossbarDown[i].transform.localRotation = Quaternion.identity;
			myDef.visuals.cableCrossbarDown[i].transform.localPosition = myDef.polePivotOffset;
			ref CableInfo visuals = ref cableRef.Get().cablesPool[i].visuals;
			visuals.isLargeCable = cableRef.Get().myDef.IsSingleHangerVisual();
			visuals.isLastAttached = cableRef.Get().myDef.isLastAttached;
			// obj is the up crossbar when downstream, else the down one. obj2 is the up crossbar
			// except when downstream on a non-back cable.
			Transform obj = ((!isDownstream) ? myDef.visuals.cableCrossbarDown[i] : myDef.visuals.cableCrossbarUp[i]);
			Transform obj2 = ((!isDownstream || flag) ? myDef.visuals.cableCrossbarUp[i] : myDef.visuals.cableCrossbarDown[i]);
			// Quaternion.EulerRotation takes its angles in radians.
			Quaternion quaternion = (flag ? Quaternion.EulerRotation(visuals.cableEndRotation) : Quaternion.EulerRotation(visuals.cableStartRotation));
			Quaternion quaternion2 = (flag ? Quaternion.EulerRotation(visuals.cableStartRotation) : Quaternion.EulerRotation(visuals.cableEndRotation));
			Vector3 vector = (flag ? visuals.cableEndOffset : visuals.cableStartOffset) + myDef.polePivotOffset;
			Vector3 vector2 = (flag ? visuals.cableStartOffset : visuals.cableEndOffset) + myDef.polePivotOffset;
			if (flag)
			{
				obj.localRotation *= quaternion;
				obj2.localRotation *= quaternion2;
			}
			else
			{
				obj.localRotation *= quaternion;
				obj2.localRotation *= quaternion2;
			}
			if (flag)
			{
				Debug.LogError("backCable is: " + cableRef.Get().endPoints[1].GetSelectedInstanceId() + " - " + gridInfo.gridMin.x + ", " + gridInfo.gridMin.z);
				// The offset is rotated by the crossbar's world rotation and added to its local
				// position; the cable id and grid position are logged at error level.
				obj.localPosition += obj.rotation * vector;
				obj2.localPosition += obj2.rotation * vector2;
			}
			else
			{
				Debug.LogError("frontCable is: " + cableRef.Get().endPoints[1].GetSelectedInstanceId() + " - " + gridInfo.gridMin.x + ", " + gridInfo.gridMin.z);
				obj.localPosition += obj.rotation * vector;
				obj2.localPosition += obj2.rotation * vector2;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool HasDepot()
	{
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public MachineInstanceRef<TransitDepotInstance> GetPrimaryDepot()
	{
		return new MachineInstanceRef<TransitDepotInstance>();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public MachineInstanceRef<TransitDepotInstance> GetSecondaryDepot()
	{
		// Needs a valid front cable; its primaryDepot ref is cast to a depot ref.
		return frontCable.Get().primaryDepot.Cast<TransitDepotInstance>();
	}

	/// <summary>
	/// Poles have no per-frame simulation.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SimUpdate(float dt)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static FunctionContainerForMachineInstance<TransitPoleInstance> CreateResourceContainerImplementationStatic()
	{
		return new FunctionContainerForMachineInstance<TransitPoleInstance>();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void IMachineInstance<TransitPoleInstance>.CopyFrom(in TransitPoleInstance src)
	{
		CopyFrom(src);
	}
}
