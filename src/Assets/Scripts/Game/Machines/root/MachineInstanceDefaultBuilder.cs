using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Mirror;
using Unity.Collections;
using UnityEngine;

public class MachineInstanceDefaultBuilder : ProceduralBuilder {
	public bool hasInstance;
	public bool revalidateConditions;
	public bool multiplayerClientHasData;

	public SimpleBuildInfo newBuildInfo;
	public override ref GridInfo curGridPlacement {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => ref newBuildInfo.gridInfo;
	}

	public delegate void UpdateInstanceFunc<T>(ref T inst) where T : struct, IMachineInstance<T>;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnShow() {
		newBuildInfo.machineDef = (IMachineDefinition)definition;
		newBuildInfo.variationIndex = curVariationIndex;

		UpdateBasedOnScroll(curRotationInfo.canRotate? OffsetForRotation(curGridPlacement.rotationIndex) : 0);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnReset() {
		StopHolograms();
		if (hasInstance) {
			newBuildInfo.machineDef.CreateNewInstance().Deconstruct();
			hasInstance = false;
		}

		// This sets the build info to nothing, so we can initialize things correctly
		// Only in this case since BeginBuild will reset build info every time, but we don't run that all the time
		newBuildInfo = default;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool OnBuildPress() {
		if (!buildConditions.validPlacement)
			return true;

		PreBuild();

		revalidateConditions = true;

		bool foundContainer = BuildingTerrainSystem.instance.TryGetTerrainContainer(curGridPlacement.worldGridPosition, out TerrainContainer container, checkNeighbors: visualInfo.checkNeighborContainers,
																					checkYAxisContainers: visualInfo.checkYAxisContainers);

		WorldGrid.inst.SetCollidersInGrid(ref curGridPlacement);
		if (foundContainer)
			container.RemoveTerrain(new Vector3Int(curGridPlacement.xMin, curGridPlacement.yMin, curGridPlacement.zMin), new Vector3Int(curGridPlacement.xMax, curGridPlacement.yMax, curGridPlacement.zMax));

		Vector3 quat = WorldGrid.inst.WorldGridPosToUnityWorldPos(curGridPlacement.gridMin).RotateAroundPivot(curGridPlacement.worldGridPosition, VectorUtils.AngleTimesQuaternion(curGridPlacement.rotationIndex));
		GenericMachineInstanceRef ret;
		if (isMultiplayer)
			ret = MachineManager.instance.clientBuildInstance(newBuildInfo.machineDef.MACHINE_ID, quat, VectorUtils.AngleTimesQuaternion(curGridPlacement.rotationIndex), curGridPlacement.worldGridPosition, (Vector3)curGridPlacement.gridMin,
															NetworkClient.localPlayer.GetComponent<CharacterAggregator>(), newBuildInfo.variationIndex);
		else if (!Build(newBuildInfo, removeResources: true, out ret, forceBuild: false))
			return true;

		OnShow();
		// Updates Holograms to be visible again
		StartHolograms();

		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUpdate() {
		UpdateIfNotHolding();
		
		// This should only run on the client
		// The buildinfo should only be uninitialized when the client begins placing a machine
		if (newBuildInfo.machineDef is null && multiplayerClientHasData == false) {
			return;
		}
		
		bool checkCanBuild = CheckBuildIsValid(ref this.newBuildInfo.gridInfo);

		PostUpdate(checkCanBuild);
	}

	// Resets the build when the bound button is pressed and either:
	// - Is not multiplayer
	// - Multiplayer but no data has been given from the server
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateIfNotHolding() {
		if ((!isMultiplayer || multiplayerClientHasData == false) && curBind != Rewired.Player.noButton && curPlayer.GetButtonDown(curBind)) {
			ResetAfterBuild();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void PostUpdate(bool checkCanBuild) {
		if (revalidateConditions || newBuildInfo.machineDef is null) {
			UpdateConditions(checkCanBuild, curGridPlacement.xOff * 0.5f, curGridPlacement.zOff * 0.5f);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool CheckBuildIsValid(ref GridInfo gridInfo) {
		return curResourcesManager.machineDef.CheckAllRecipesForHasRequiredCoroutine(null, null, ref gridInfo, WorldGrid.inst.CheckCanBuild(ref gridInfo, isTesting: true)) != null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override BuildMachineAction GenerateNetworkData() {
		return new BuildMachineAction {
			position = pos,
			rotation = newInst.quat,
			buildGridPos = VectorUtils.V3ToV3Int(newInst.worldGridPosition),
			startGridPos = gridMin,

			buildingMachineId = newBuildInfo.machineDef.MACHINE_ID,
			rotationAmount = newInst.rotation,
			validPlacement = validPlacement,
			variantIndex = curVariationIndex,
		};
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PreBuild() {
		Character curCharacter = curPlayer.controllers.GetFirstControllerWithTag<CustomController>().character;
		curCharacter.itemDropIK.StopProceduralGrab(curCharacter.transform);
		curCharacter.animator.ResetTrigger("Mine");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PostBuild() {
		CameraManager.inst.PlayBuildPlacedVfx();
		MachineBuilder.inst.audioSource.PlayOneShot(MachineBuilder.inst.machinePlacedSound, 0.75f);

		curResourcesManager = MachineBuilder.inst.curResourcesManager;

		if (multiplayerClientHasData) {
			NetworkManager.singleton.waitingForKeyResponse = false;
			NetworkManager.singleton.hasKeyResponse = false;
			multiplayerClientHasData = false;
		}

		ResetAfterBuild();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool BuildFromNetworkData(NetworkBuildInfo buildInfo, bool forceBuild) {
		if (curDef.MACHINE_ID != buildInfo.machineId) {
			return false;
		}

		newInst.worldGridPosition = buildInfo.posGrid;
		newInst.rotation = buildInfo.rotationAmount;
		newInst.quat = buildInfo.rotation;

		newInst.xMin = buildInfo.xMin;
		newInst.yMin = buildInfo.yMin;
		newInst.zMin = buildInfo.zMin;

		newInst.size = buildInfo.xSize * Vector3.right + buildInfo.ySize * Vector3.up + buildInfo.zSize * Vector3.forward;

		UpdateSpaceLists();

		if (!curResourcesManager.machineDef.CheckAllRecipesForHasRequiredCoroutine(null, null, ref newInst, false)) {
			Debug.LogWarning("Client - Not enough items!");
			if (isMultiplayer) {
				NetworkManager.singleton.waitingForKeyResponse = false;
				NetworkManager.singleton.hasKeyResponse = false;
			}
			return false;
		}

		Build(new SimpleBuildInfo(newInst, curDef), removeResources: false, out _, forceBuild);
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static MachineInstanceRef<T> BuildHelper<T, V>(MachineDefinition<T, V> machineDef, int rotation,
															Vector3Int gridMinInt, uint machineId, UpdateInstanceFunc<T> initFunc, bool forceBuild = false,
															bool ignoreVoxels = false, int variationIndex = -1)
		where T : struct, IMachineInstance<T, V> 
		where V : MachineDefinition<T, V> {

		// Updating the grid placement variables
		// Creating the instance
		T newInst = new T();
		ref GridInfo gridInfo = ref newInst.GetGridInfo();
		
		machineDef.InitGridInfo(ref gridInfo, variationIndex);
		gridInfo.InitWithSizeAndGridMin(gridInfo.size, (Vector3)gridMinInt);
		gridInfo.id = machineDef.MACHINE_ID;

		for (int i = 0; i < rotation; ++i) {
			gridInfo.RotateCoordinatesDiscreteCW();
		}
		gridInfo.InitMatricesFromCurrentCoords();
		gridInfo.unityMachineAABB = WorldGridInfo.InitUnityMachineAABB(ref gridInfo);

		if (!WorldGrid.inst.CheckCanBuild(ref gridInfo, true, ignoreVoxels) && forceBuild == false) {
			return default;
		}

		newInst.SetGridInfo(gridInfo);
		
		machineDef.InitInstance(ref newInst);
		
		// Updating the internal values of the instance
		newInst.SetRotation(rotation);
		newInst.SetGridInfo(gridInfo);
		
		ref VisualInfo newInstVisualInfo = ref newInst.GetVisualInfo();
		newInstVisualInfo.quat = WorldGrid.inst.WorldGridPosToUnityWorldPos(gridInfo.gridMin).RotateAroundPivot(gridInfo.worldGridPosition, VectorUtils.AngleTimesQuaternion(rotation));

		initFunc(ref newInst);

		// The only thing that should happen in OnBuild is appending to the pending update/callback queue
		// We need to do this rather than before/during adding the instance since OnBuild might rely on some data
		// Mods might also rely on this, but after building rather than in the OnBuild
		var instRef = MachineManager.instance.machineDefinitionRefLookup[machineId].AddInstance(newInst);

		// Make sure build is called first in case mods need this function for init due to not knowing what subclass we're using
		machineDef.OnBuild(instRef, saveData: null);

		// Build the grid and collider info from the coordinates
		WorldGrid.inst.SetCollidersInGrid(ref gridInfo, machineId, gridInfo.baseInstanceNum);
		
		return instRef;
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static MachineInstanceRef<T> BuildHelper<T, V>(MachineDefinition<T, V> machineDef, MachineVisuals<T, V> visuals, int rotation,
															Vector3Int gridMinInt, uint machineId, UpdateInstanceFunc<T> initFunc, bool forceBuild = false,
															bool ignoreVoxels = false, int variationIndex = -1)
		where T : struct, IMachineInstance<T, V>
		where V : MachineDefinition<T, V> {
		
		// Updating the grid placement variables
		// Creating the instance
		T newInst = new T();
		ref GridInfo gridInfo = ref newInst.GetGridInfo();
		
		machineDef.InitGridInfo(ref gridInfo, variationIndex);
		gridInfo.InitWithSizeAndGridMin(gridInfo.size, (Vector3)gridMinInt);
		gridInfo.id = machineDef.MACHINE_ID;

		for (int i = 0; i < rotation; ++i) {
			gridInfo.RotateCoordinatesDiscreteCW();
		}
		gridInfo.InitMatricesFromCurrentCoords();
		gridInfo.unityMachineAABB = WorldGridInfo.InitUnityMachineAABB(ref gridInfo);

		if (!WorldGrid.inst.CheckCanBuild(ref gridInfo, true, ignoreVoxels) && forceBuild == false) {
			return default;
		}

		newInst.SetGridInfo(gridInfo);
		
		machineDef.InitInstance(ref newInst);

		// Updating the internal values of the instance
		newInst.SetRotation(rotation);
		newInst.SetGridInfo(gridInfo);

		ref VisualInfo newInstVisualInfo = ref newInst.GetVisualInfo();
		newInstVisualInfo.quat = WorldGrid.inst.WorldGridPosToUnityWorldPos(gridInfo.gridMin).RotateAroundPivot(gridInfo.worldGridPosition, VectorUtils.AngleTimesQuaternion(rotation));

		initFunc(ref newInst);

		// The only thing that should happen in OnBuild is appending to the pending update/callback queue
		// We need to do this rather than before/during adding the instance since OnBuild might rely on some data
		// Mods might also rely on this, but after building rather than in the OnBuild
		var instRef = MachineManager.instance.machineDefinitionRefLookup[machineId].AddInstance(newInst);
		instRef.GetVisualsRef() = visuals;

		// Make sure build is called first in case mods need this function for init due to not knowing what subclass we're using
		machineDef.OnBuild(instRef, saveData: null);
			
		// Build the grid and collider info from the coordinates
		WorldGrid.inst.SetCollidersInGrid(ref gridInfo, machineId, gridInfo.baseInstanceNum);
		
		return instRef;
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool Build(SimpleBuildInfo buildInfo, bool removeResources, out GenericMachineInstanceRef retRef, bool forceBuild, bool ignoreVoxels = false) {
		retRef = BuildImmediate(buildInfo);

		return retRef != default;
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static GenericMachineInstanceRef BuildImmediate(SimpleBuildInfo buildInfo) {
		ref var gridInfo = ref buildInfo.gridInfo;
		var vec3IntMin = new Vector3Int(gridInfo.xMin, gridInfo.yMin, gridInfo.zMin);
		
		return buildInfo.machineDef.BuildGenericHelper(gridInfo.rotationIndex, vec3IntMin, buildInfo.machineId);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SetGridDimensions(Transform dimensionsBox) {
		base.SetGridDimensions(dimensionsBox);
		curGridPlacement.InitGridInfoWithCoords(initMatrices: true, ignoreVoxels: false);
	}

	public const int BUILD_NUM_AT_ONCE = 1;
	[MethodImpl(MethodImplOptions.NoInlining)]
	public int OffsetForRotation(int rotationIndex) {
		return (rotationIndex % 4 + 4) % 4;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateBasedOnScroll(int rotationSteps) {
		for (int i = 0; i < rotationSteps; ++i) {
			curGridPlacement.RotateCoordinatesDiscreteCW();
		}
		curGridPlacement.InitMatricesFromCurrentCoords();
		revalidateConditions = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void StartHolograms() {
		if (myHolo != null) {
			myHolo.gameObject.SetActive(true);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void StopHolograms() {
		if (myHolo != null) {
			myHolo.gameObject.SetActive(false);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ResetAfterBuild() {
		recentlyBuilt = true;
		OnReset();
		OnShow();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateSpaceLists() {
		curGridPlacement.InitGridInfoWithCoords(initMatrices: true, ignoreVoxels: false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateConditions(bool checkCanBuild, float xOffset, float zOffset) {
		revalidateConditions = false;
		if (myHolo != null) {
			myHolo.position = curGridPlacement.worldGridPosition + new Vector3(xOffset, 0f, zOffset);
			UpdatePlaceableInstanceVisibility(checkCanBuild, curBuilderInfo, ref myHolo);
		}
	}
}
