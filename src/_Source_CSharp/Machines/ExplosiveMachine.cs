/*
 * Defines the explosive charge: ExplosiveInstance holds one charge's simulation state, and
 * ExplosiveDefinition holds its blast settings, transforms, effects and saving. Each SimUpdate
 * marks the charge as a power sink. Once it is fully powered, it sends an Explode action to the
 * server on each tick until detonated and shows Blasted. Detonate sets detonated and digs the
 * blast area, and the next SimUpdate removes the machine. The offset, orientation and blast
 * direction set at build time feed the world matrix, the blast and the extra save data.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MessagePack;
using UnityEngine;

/// <summary>
/// This struct contains all the information needed to simulate something and we will create a list of these to avoid GC allocations and have a nice cache friendly memory layout.<para />
/// </summary>
[System.Serializable]
public struct ExplosiveInstance : IMachineInstance<ExplosiveInstance, ExplosiveDefinition>
{
	public GridInfo gridInfo;						//The transforms, gridposition, ect. of this living machine.
	public PowerInfo powerInfo;
	public CommonMachineInfo commonInfo;



	public ExplosiveDefinition _myDef;				//The definition of this machine
	public ExplosiveDefinition myDef { [MethodImpl(MethodImplOptions.NoInlining)] get { return _myDef; } [MethodImpl(MethodImplOptions.NoInlining)] set { _myDef = value; } }

    /// <summary>
    /// Set by Detonate and copied by CopyFrom; SimUpdate checks it before anything else.
    /// </summary>
    public bool detonated;

	/// <summary>
	/// Added to the world position of the grid minimum, both for the mesh and for the blast.
	/// </summary>
	public Vector3 visualPositionOffset;
	/// <summary>
	/// Rotated by the grid rotation and then used as the mesh's up axis.
	/// </summary>
	public Vector3 visualOrientation;
	/// <summary>
	/// Passed to ExplodeArea as the blast direction.
	/// </summary>
	public Vector3 blastDirection;

	[MethodImpl(MethodImplOptions.NoInlining)] public ref CommonMachineInfo GetCommonInfoRef(ref ExplosiveInstance inst) { return ref inst.commonInfo;}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref GridInfo GetGridInfoRef(ref ExplosiveInstance inst)
	{
		return ref inst.gridInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref PowerInfo GetPowerInfoRef(ref ExplosiveInstance inst)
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
			// With no inventories, the resources returned on deconstruct come from the recipe
			// instead.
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

	public FunctionContainerForMachineInstance<ExplosiveInstance> funcStruct { [MethodImpl(MethodImplOptions.NoInlining)] get; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetGameObjReference(GameObject obj)
	{ 
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SimUpdate(float dt)
	{
		if (detonated)
		{
			// A detonated charge removes itself by instance id on its next update and does nothing
			// else.
			MachineManager.instance.RemoveDeconMachine(commonInfo.instanceId);
			return;
		}

		// Set on every tick before the power check.
		powerInfo.powerSink = true;

		if (powerInfo.curPowerStatus != MachinePowerState.Powered)
		{
			commonInfo.status = MachineStatus.OutOfPower;
			return;
		}

        // Needs a satisfaction of at least 0.999; at 0.998 the charge shows Placed.
        if (curEfficiency >= 0.999f)
        {
			// The action names only this charge's instance id.
			GeneralSimManager.instance.SendMessageToServerFromClient(new ExplodeAction { actionType = NetworkAction.NetworkActionType.Explode, info = new ExplodeActionInfo { explosiveIDs = new[] { commonInfo.instanceId } } });
			commonInfo.status = MachineStatus.Blasted;
        }
        else
	        commonInfo.status = MachineStatus.Placed;
	}


	[MethodImpl(MethodImplOptions.NoInlining)]
	public static List<ResourceStack> GetAllResourcesOnDeconstruct(ref ExplosiveInstance me)
	{
		// Returns a new list, so changing it leaves the recipe's ingredient list unchanged; with
		// no recipe the list is empty.
		return new List<ResourceStack>(me.myDef.GetCost());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public List<ResourceStack> GetAllResourcesOnDeconstruct()
	{
		return GetAllResourcesOnDeconstruct(ref this);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Detonate()
	{
		detonated = true;
		PlayerDigger.DigResultInfo digResultInfo = default;
		// The blast is centred on the grid minimum in world space, with the build-time direction
		// and offset passed along.
		PlayerDigger.instance.ExplodeArea(myDef.shape, myDef.explosionRadius, myDef.explosionDepth, myDef.maxHardness, myDef.maxHardness, blastDirection, WorldGrid.inst.WorldGridPosToUnityWorldPos(gridInfo.gridMin), visualPositionOffset, ref digResultInfo);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CopyFrom(in ExplosiveInstance src)
	{
		// Copies state and placement; the definition reference on the target is left as it is.
		commonInfo = src.commonInfo;
		gridInfo = src.gridInfo;

		powerInfo = src.powerInfo;

		detonated = src.detonated;

		visualPositionOffset = src.visualPositionOffset;
		visualOrientation = src.visualOrientation;
		blastDirection = src.blastDirection;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void IMachineInstance<ExplosiveInstance>.CopyFrom(in ExplosiveInstance src)
	{
		CopyFrom(in src);
	}
}

/// <summary>
/// This is the main system that will follow same idea's as the ECS simulation, however each individual machine chunk will be managed as it's own struct.
/// </summary>
public class ExplosiveDefinition : MachineDefinition<ExplosiveInstance, ExplosiveDefinition>
{
	/// <summary>
	/// Indices into the shared audio sources: ExplosiveVisuals.CopyAudio reads 1 for the rock burst
	/// and 2 for the explosion.
	/// </summary>
	public enum ExplosiveAudioSrcs
	{
		Idle = 0,
		RockBurst = 1,
		Explode = 2
	}
	#region ExplosiveMachineType

	[Header("Explosives")]
	public int explosionDepth; //depth assertain
	public int explosionRadius;
	public int maxHardness;

	public ExplodeActionInfo.Shape shape;
	#endregion //ExplosiveMachineType

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override MachineTypeEnum GetInstanceType() { return MachineTypeEnum.Explosive; }
	[MethodImpl(MethodImplOptions.NoInlining)]
	public List<ResourceStack> GetCost() { return recipe != null ? recipe.ingredients : new List<ResourceStack>(); }
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override FunctionContainerForMachineInstance<ExplosiveInstance> CreateResourceContainerImplementation() { return default; }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void InitInstance(ref ExplosiveInstance newInstance)
	{
		base.InitInstance(ref newInstance);
        // After base initialisation there is no offset, and both orientation and blast direction
        // point straight up.
        newInstance.visualPositionOffset = Vector3.zero;
		newInstance.visualOrientation = Vector3.up;
		newInstance.blastDirection = Vector3.up;

	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void TriggerDetonationFx(ref ExplosiveInstance inst)
	{
		// Each sound that is not null is played, detached from the visuals and set to release
		// itself when it finishes.
		var visualInst = MachineManager.instance.GetVisualsInstanceAs<ExplosiveVisuals>(inst.commonInfo.instanceId);

		var rockBurstAudioRef = visualInst.rockBurst;
		if (!rockBurstAudioRef.IsNull)
		{
			rockBurstAudioRef.Play();
			rockBurstAudioRef.DetachFromVisuals();
			rockBurstAudioRef.DeferredReleaseWhenFinished();
		}

		var explosionAudioRef = visualInst.explosion;
		if (!explosionAudioRef.IsNull)
		{
			explosionAudioRef.Play();
			explosionAudioRef.DetachFromVisuals();
			explosionAudioRef.DeferredReleaseWhenFinished();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void UpdateTransforms(ref ExplosiveInstance inst, ref StreamedMachineData<ExplosiveInstance, ExplosiveDefinition> streamedData)
	{
		//Update the visual instances transforms
		ref Matrix4x4 visualXfm = ref streamedData.commonData.worldMatrix;
		// Position is the grid minimum in world space plus the offset; rotation turns world up
		// onto the grid-rotated orientation, and scale stays one.
		visualXfm.SetTRS(
			WorldGrid.inst.WorldGridPosToUnityWorldPos(inst.gridInfo.gridMin) + inst.visualPositionOffset,
            Quaternion.FromToRotation(Vector3.up, VectorUtils.AngleTimesQuaternion(inst.gridInfo.rotationIndex) * inst.visualOrientation),
			Vector3.one);
	}


	#region updating

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void CacheUpdateDelegates()
	{
		base.CacheUpdateDelegates();
		// Caches UpdateTransforms as the definition-wide transform updater.
		updateXfms = new UpdateTransformFunction<ExplosiveInstance, ExplosiveDefinition>(UpdateTransforms);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void InitStreamingDataFunctions(ref StreamedMachineData<ExplosiveInstance, ExplosiveDefinition> streamedData, ref ExplosiveInstance inst)
	{
		// The world matrix starts as identity until UpdateTransforms runs.
		streamedData.updateXfms = UpdateTransforms;
		//Override the function that controls the position of child transforms

		streamedData.commonData.worldMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1.0f, 1.0f, 1.0f));
	}
	#endregion //updating


    #region serialization
    [System.Serializable]
    public struct ExplosiveVisStateData
    {
        public bool needExplodeSfx;
        public Vector3 meshPos;
        public Quaternion meshRot;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPosFromInst(in ExplosiveInstance inst)
        {
        }
    }

    [System.Serializable]
    public class ExtraEplosiveSaveData
	{
		/// <summary>
		/// Vector3 and SerializableVector3 convert both ways through the assignments in
		/// SaveStateData and LoadStateData.
		/// </summary>
		public SerializableVector3 visualPositionOffset;
		public SerializableVector3 visualOrientation;
		public SerializableVector3 blastDirection;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SaveStateData(ref ExplosiveInstance inst, ref SaveState.BuildableSaveData saveData)
	{
        ExtraEplosiveSaveData extraEspSaveData = new ExtraEplosiveSaveData();
		extraEspSaveData.visualPositionOffset = inst.visualPositionOffset;
		extraEspSaveData.visualOrientation = inst.visualOrientation;
		extraEspSaveData.blastDirection = inst.blastDirection;
		saveData.extraData = extraEspSaveData;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void LoadStateData(ref ExplosiveInstance inst, in SaveState.BuildableSaveData saveData)
	{
        // Save data without this extra type leaves the instance's current vectors untouched.
        if (!(saveData.extraData is ExtraEplosiveSaveData extraEspSaveData))
            return;
		inst.visualPositionOffset = extraEspSaveData.visualPositionOffset;
		inst.visualOrientation = extraEspSaveData.visualOrientation;
		inst.blastDirection = extraEspSaveData.blastDirection;
	}
	#endregion //serialization
}
