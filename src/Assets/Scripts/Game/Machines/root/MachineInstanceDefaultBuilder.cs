using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

public class MachineInstanceDefaultBuilder : ProceduralBuilder {
	public bool hasInstance;
	public bool revalidateConditions;
	public bool multiplayerClientHasData;
	public bool validPlacement;
	public int curBind = Rewired.Player.noButton;
	public Rewired.Player curPlayer => Rewired.ReInput.players.GetPlayer(0);

	public SimpleBuildInfo newBuildInfo;
	public override ref GridInfo curGridPlacement {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => ref newBuildInfo.gridInfo;
	}

	public delegate void UpdateInstanceFunc<T>(ref T inst) where T : struct, IMachineInstance<T>;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnShow() {
		newBuildInfo ??= new SimpleBuildInfo();
		newBuildInfo.machineDef = (IMachineDefinition)curBuilderInfo;
		newBuildInfo.machineId = newBuildInfo.machineDef.MACHINE_ID;
		newBuildInfo.variationIndex = currentVariationIndex;

		UpdateBasedOnScroll(canRotate? OffsetForRotation(curGridPlacement.rotationIndex) : 0);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnReset() {
		StopHolograms();
		if (hasInstance) {
			newBuildInfo.machineDef.CreateGenericInstance().Deconstruct();
			hasInstance = false;
		}

		// This sets the build info to nothing, so we can initialize things correctly
		// Only in this case since BeginBuild will reset build info every time, but we don't run that all the time
		newBuildInfo = default;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool OnBuildPress() {
		if (!validPlacement)
			return true;

		PreBuild();

		revalidateConditions = true;

		bool foundContainer = BuildingTerrainSystem.instance.TryGetTerrainContainer(curGridPlacement.worldGridPosition, out TerrainContainer container, checkNeighbors: newBuildInfo.machineDef.GetVisualInfo().checkNeighborContainers,
																					checkYAxisContainers: newBuildInfo.machineDef.GetVisualInfo().checkYAxisContainers);

		WorldGrid.inst.SetCollidersInGrid(ref curGridPlacement);
		if (foundContainer)
			container.RemoveTerrain(new Vector3Int(curGridPlacement.xMin, curGridPlacement.yMin, curGridPlacement.zMin), new Vector3Int(curGridPlacement.xMax, curGridPlacement.yMax, curGridPlacement.zMax));

		Vector3 quat = WorldGrid.inst.WorldGridPosToUnityWorldPos(curGridPlacement.gridMin).RotateAroundPivot(curGridPlacement.worldGridPosition, VectorUtils.AngleTimesQuaternion(curGridPlacement.rotationIndex));
		GenericMachineInstanceRef ret;
		if (MachineManager.isClient)
			ret = MachineManager.instance.clientBuildInstance(newBuildInfo.machineDef.MACHINE_ID, quat, VectorUtils.AngleTimesQuaternion(curGridPlacement.rotationIndex), curGridPlacement.worldGridPosition, (Vector3)curGridPlacement.gridMin,
															NetworkClient.localPlayer.GetComponent<NetworkedPlayer>(), newBuildInfo.variationIndex);
		else if (!Build(newBuildInfo, removeResources: true, out ret, forceBuild: false))
			return true;

		OnShow();
		// Updates Holograms to be visible again
		StartHolograms();

		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnRotate() {
		UpdateBasedOnScroll(1);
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
		if ((!MachineManager.isClient || multiplayerClientHasData == false) && curBind != Rewired.Player.noButton && curPlayer.GetButtonDown(curBind)) {
			ResetAfterBuild();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void PostUpdate(bool checkCanBuild) {
		if (revalidateConditions || newBuildInfo.machineDef is null) {
			UpdateConditions(checkCanBuild, curGridPlacement.xOff * 0.5f, curGridPlacement.zOff * 0.5f);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool CheckBuildIsValid(ref GridInfo gridInfo) {
		return HasSufficientResources() && WorldGrid.inst.CheckCanBuild(ref gridInfo, isTesting: true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override BuildMachineAction GenerateNetworkData() {
		var info = new SimpleBuildInfo {
			machineDef = newBuildInfo.machineDef,
			machineId = newBuildInfo.machineDef.MACHINE_ID,
			variationIndex = currentVariationIndex,
		};
		info.SetPlacement(curGridPlacement);
		return new SimpleBuildAction { info = info };
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PreBuild() {
		Player curCharacter = Player.instance;
		curCharacter.ik.SetEffector(curCharacter.transform, PlayerIK.Effector.RightHand, 0f, 0f);
		curCharacter.GetComponentInChildren<Animator>()?.ResetTrigger("Mine");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PostBuild() {
		CameraManager.instance.PlayBuildPlacedVfx();
		Player.instance.audio.buildSmall.Play();

		if (multiplayerClientHasData) {
			NetworkManager.singleton.waitingForKeyResponse = false;
			NetworkManager.singleton.hasKeyResponse = false;
			multiplayerClientHasData = false;
		}

		ResetAfterBuild();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool BuildFromNetworkData(NetworkBuildInfo buildInfo, bool forceBuild) {
		if (newBuildInfo.machineDef.MACHINE_ID != buildInfo.machineId) {
			return false;
		}

		curGridPlacement.worldGridPosition = buildInfo.posGrid;
		curGridPlacement.rotationIndex = buildInfo.rotationAmount;

		curGridPlacement.gridMin = new Vector3Int(buildInfo.xMin, buildInfo.yMin, buildInfo.zMin);

		curGridPlacement.size = buildInfo.xSize * Vector3Int.right + buildInfo.ySize * Vector3Int.up + buildInfo.zSize * Vector3Int.forward;

		UpdateSpaceLists();

		if (!HasSufficientResources()) {
			Debug.LogWarning("Client - Not enough items!");
			if (MachineManager.isClient) {
				NetworkManager.singleton.waitingForKeyResponse = false;
				NetworkManager.singleton.hasKeyResponse = false;
			}
			return false;
		}

		if (!Build(newBuildInfo, removeResources: false, out var built, forceBuild))
			return false;

		PlayerQuestSystem.instance?.OnBuildMachine(built.builderInfo, built.typeIndex, curGridPlacement.gridMin);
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
		gridInfo.unityMachineAABB = new Bounds(gridInfo.worldGridPosition, gridInfo.size);

		if (!WorldGrid.inst.CheckCanBuild(ref gridInfo, true, ignoreVoxels) && forceBuild == false) {
			return default;
		}

		newInst.SetMyGridInfo(gridInfo);
		
		machineDef.InitInstance(ref newInst);
		
		// Updating the internal values of the instance
		newInst.GetGridInfo().rotationIndex = rotation;
		newInst.SetMyGridInfo(gridInfo);
		
		ref VisualInfo newInstVisualInfo = ref machineDef.visualInfo;
		newInstVisualInfo.quat = WorldGrid.inst.WorldGridPosToUnityWorldPos(gridInfo.gridMin).RotateAroundPivot(gridInfo.worldGridPosition, VectorUtils.AngleTimesQuaternion(rotation));

		initFunc(ref newInst);

		// The only thing that should happen in OnBuild is appending to the pending update/callback queue
		// We need to do this rather than before/during adding the instance since OnBuild might rely on some data
		// Mods might also rely on this, but after building rather than in the OnBuild
		var instRef = MachineManager.instance.machineDefinitionRefLookup[machineId].AddInstance(newInst);

		// Make sure build is called first in case mods need this function for init due to not knowing what subclass we're using
		machineDef.OnBuild(instRef, saveData: default);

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
		gridInfo.unityMachineAABB = new Bounds(gridInfo.worldGridPosition, gridInfo.size);

		if (!WorldGrid.inst.CheckCanBuild(ref gridInfo, true, ignoreVoxels) && forceBuild == false) {
			return default;
		}

		newInst.SetMyGridInfo(gridInfo);
		
		machineDef.InitInstance(ref newInst);

		// Updating the internal values of the instance
		newInst.GetGridInfo().rotationIndex = rotation;
		newInst.SetMyGridInfo(gridInfo);

		ref VisualInfo newInstVisualInfo = ref machineDef.visualInfo;
		newInstVisualInfo.quat = WorldGrid.inst.WorldGridPosToUnityWorldPos(gridInfo.gridMin).RotateAroundPivot(gridInfo.worldGridPosition, VectorUtils.AngleTimesQuaternion(rotation));

		initFunc(ref newInst);

		// The only thing that should happen in OnBuild is appending to the pending update/callback queue
		// We need to do this rather than before/during adding the instance since OnBuild might rely on some data
		// Mods might also rely on this, but after building rather than in the OnBuild
		var instRef = MachineManager.instance.machineDefinitionRefLookup[machineId].AddInstance(newInst);
		visuals.machineInstanceReference = instRef.index;

		// Make sure build is called first in case mods need this function for init due to not knowing what subclass we're using
		machineDef.OnBuild(instRef, saveData: default);
			
		// Build the grid and collider info from the coordinates
		WorldGrid.inst.SetCollidersInGrid(ref gridInfo, machineId, gridInfo.baseInstanceNum);
		
		return instRef;
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool Build(SimpleBuildInfo buildInfo, bool removeResources, out GenericMachineInstanceRef retRef, bool forceBuild, bool ignoreVoxels = false) {
		retRef = BuildImmediate(buildInfo, forceBuild, ignoreVoxels);
		if (removeResources && retRef != default)
			Player.instance.inventory.TryRemoveResources(retRef.builderInfo, 1);

		return retRef != default;
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static GenericMachineInstanceRef BuildImmediate(SimpleBuildInfo buildInfo, bool forceBuild = false, bool ignoreVoxels = false) {
		ref var gridInfo = ref buildInfo.gridInfo;
		var vec3IntMin = new Vector3Int(gridInfo.xMin, gridInfo.yMin, gridInfo.zMin);
		
		return buildInfo.machineDef.BuildGenericHelper(gridInfo.rotationIndex, vec3IntMin, buildInfo.machineId, forceBuild, ignoreVoxels);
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
		validPlacement = checkCanBuild;
		if (myHolo != null) {
			myHolo.position = curGridPlacement.worldGridPosition + new Vector3(xOffset, 0f, zOffset);
			UpdatePlaceableInstanceVisibility(checkCanBuild, curBuilderInfo, ref myHolo);
		}
	}
}
