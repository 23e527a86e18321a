/*
 * Drags out a rectangular floor. The grid cursor sets a start point, and UpdateEndPoint fixes an
 * end point and sizes a pool of hologram tiles. OnRotationRefresh turns both points into the voxel
 * corners of floorBuildInfo. RefreshHolograms lays the active holograms along the line from start
 * to end and records each one's tile offset; CheckBuildIsValid requires that offset to be zero for
 * every active tile. On a build press, the static Build adds every voxel in the corner box to the
 * voxel manager's floor map and builds a Floor machine for each tile. Network actions reach the
 * same Build.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using System.Diagnostics.CodeAnalysis;

public class FloorBuilder : ProceduralBuilder
{
	/// <summary>
	/// Created by CreateNewInstance when null and set back to null by OnReset.
	/// </summary>
	public FloorBuildInfo floorBuildInfo;
	public bool canBuildHere;

	[Space(10)]
	public readonly List<StreamedHologramData> floorHolograms = new List<StreamedHologramData>();
	public int numActiveHolograms;

	public Vector3 startPoint, endPoint;
	/// <summary>
	/// Yaw in degrees applied to the drag and to every hologram; the float modulo in OnUpdate keeps
	/// it between -360 and 360 exclusive.
	/// </summary>
	public float myCurrentYawRotation = 0;
	public PlayerBuilder.Perspective myCurrentPerspective = PlayerBuilder.Perspective.Placement;
	/// <summary>
	/// False until UpdateEndPoint runs. While it is false, UpdateStartPoint keeps endPoint equal to
	/// startPoint and OnRotationRefresh makes both corners equal, which gives a single tile;
	/// OnCancel clears it.
	/// </summary>
	public bool useEndPoint = false;
	public bool curHologramIsValid;

	public override int currentNumUnits { [MethodImplAttribute(MethodImplOptions.NoInlining)] get { return numActiveHolograms; } }

	public override bool needsSnapRaycasts { [MethodImplAttribute(MethodImplOptions.NoInlining)] get { return myCurrentPerspective == PlayerBuilder.Perspective.Rotation; } }
	/// <summary>
	/// Snapping is allowed while only a single tile is active, or in the Rotation perspective.
	/// </summary>
	public override bool allowSnapping { [MethodImplAttribute(MethodImplOptions.NoInlining)] get { return currentNumUnits <= 1 || myCurrentPerspective == PlayerBuilder.Perspective.Rotation; } }

	[MethodImplAttribute(MethodImplOptions.NoInlining)]
	public override Vector3 GetGridCursorCenter()
	{
		Vector3 dim = GetGridCursorDimensions();
		// Half the cursor dimensions with y and z negated; a 2x1x2 cursor gives (1, -0.5, -1).
		return new Vector3((dim.x) * 0.5f, -(dim.y) * 0.5f, -(dim.z) * 0.5f);
	}

	[MethodImplAttribute(MethodImplOptions.NoInlining)]
	public override Vector3Int GetGridCursorDimensions()
	{
		// Scales the placement size by the pool count, not the active count, and adds one z unit
		// per pooled hologram; size (1,1,1) with 3 pooled holograms gives (3,3,6).
		return (curGridPlacement.size * floorHolograms.Count) + new Vector3Int(0, 0, 1 * floorHolograms.Count);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void CreateNewInstance(BuilderInfo newType)
	{
		base.CreateNewInstance(newType);
		// ??= reuses an existing info; the corners reset to the origin so the first refresh gives
		// a single tile.
		floorBuildInfo ??= new FloorBuildInfo();
		floorBuildInfo.startCorner = Vector3Int.zero;
		floorBuildInfo.endCorner = floorBuildInfo.startCorner;
		useEndPoint = false;

		startPoint = Vector3.zero;
		endPoint = Vector3.zero;

		// Refreshes immediately only if the pool has to grow; otherwise it just lowers the active
		// count.
		SetHologramCount(1);
	}

	#region Functional
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUpdate()
	{
		// On each frame the start point follows the cursor's grid minimum, which also refreshes
		// the holograms and the validity flag.
		UpdateStartPoint(curGridPlacement.gridMin);
		if (InputHandler.instance.TogglePerspective)
		{
			// Perspective cycles through the values 0 and 1, wrapping from 2 back to 0.
			myCurrentPerspective++;
			if ((int) myCurrentPerspective == 2)
				myCurrentPerspective = 0;

			UpdateStartPoint(startPoint);
		}
		if (InputHandler.instance.RotateLeftPressed || InputHandler.instance.RotateRightPressed)
		{
			if (myCurrentPerspective == PlayerBuilder.Perspective.Placement)
			{
				bool rotateRight = InputHandler.instance.RotateRightPressed;
				// In Placement, each rotate press adds or subtracts 90 to the build info rotation,
				// which OnRotationRefresh adds to the yaw when it places the end corner; the value
				// is not wrapped.
				floorBuildInfo.rotation += rotateRight ? 90 : -90;
				UpdateEndPoint(endPoint);
			}
			else
			{
				// Vector3.Angle returns 0 to 180 and gives 0 for a zero vector, so dir is -1 only
				// when startCorner and endPoint point the same way from the origin or one of them
				// is zero.
				float dir = Vector3.Angle(floorBuildInfo.startCorner, endPoint) > 0 ? 1 : -1;
				// The step is 45 degrees when the perspective toggle is also pressed this frame,
				// otherwise 90.
				float rotateRight = InputHandler.instance.TogglePerspective ? 45 : 90;
				myCurrentYawRotation += rotateRight * dir;
				myCurrentYawRotation %= 360.0f;
				UpdateEndPoint(endPoint);
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool OnBuildPress()
	{
		// Builds only when the last UpdateStartPoint found a zero tile offset for every active
		// hologram.
		if (hologramManager.lastHitTransformIsInValidState)
		{
			PreBuild();

			bool result = Build(floorBuildInfo, true, false);

			PostBuild();

			return result;
		}

		return false;

	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnReset()
	{
		floorBuildInfo = default;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool OnCancel()
	{
		// The first cancel drops the dragged end point and reports the cancel as handled; a cancel
		// with no end point returns false.
		if (useEndPoint)
		{
			useEndPoint = false;
			return true;
		}
		return false;
	}
	#endregion //Functional

	#region Holograming
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void UpdatePlaceableInstanceVisibility(bool shouldShow, BuilderInfo info, ref StreamedHologramData curHolo)
	{
		GridManager gm = BuildingManager.instance.gm;

		// Holograms hide outside construction mode; inside it, the placement check on this
		// hologram's local transform decides.
		shouldShow &= Player.instance.builder.InAContructionMode;

		InteriorPlacementValidator.InteriorStatus status;

		if (shouldShow)
		{
			status = info.CheckForPlacementIssues(curHolo.transform.localPosition, curHolo.dimensions, curHolo.transform.localRotation, gm, VoxelManager.instance);
			shouldShow &= status.IsValid();
		}
		else
		{
			status = InteriorPlacementValidator.InteriorStatus.NoPlacementMode;
		}


		// Faces 0 to 5 are cast to PlaceableFaces. A face stays active when the hologram should
		// show or when floors overlap illegally, so an overlap stays visible even though its
		// status is invalid. The update applies to every active hologram, not only curHolo.
		for (int i = 0; i < 6; i++)
		{
			UpdateFaceVisibility((BuilderInfo.PlaceableFaces)i, shouldShow, status == InteriorPlacementValidator.InteriorStatus.IllegalOverlappingFloors);
		}
	}
	#endregion //Holograming

	#region Networking
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override BuildMachineAction GenerateNetworkData()
	{
		// An invalid preview sends an action with no info.
		if (hologramManager.lastHitTransformIsInValidState)
			return new FloorBuildAction { info = floorBuildInfo };
		else
			return new FloorBuildAction();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PreBuild()
	{

	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PostBuild()
	{

	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool BuildFromNetworkData(NetworkBuildInfo buildInfo, bool forceBuild)
	{
		return Build((FloorBuildInfo)buildInfo, false, forceBuild);
	}

	/// <summary>
	/// Build the actual floor.
	/// </summary>
	[MethodImplAttribute(MethodImplOptions.NoInlining)]
	public static bool Build(FloorBuildInfo buildInfo, bool removeResources, bool forceBuild)
	{
		// The shared floor map keeps earlier voxels, and HashSet ignores voxels it already holds.
		var vm = VoxelManager.instance;

		CreateFloorTilemapData(ref vm.floorMap, buildInfo.GetAxisBoundsPoints(0), buildInfo.GetAxisBoundsPoints(1), buildInfo.GetAxisBoundsPoints(2));
		// Each tile is also a Floor machine, so the erase and the save find it.
		HashSet<Vector3Int> tiles = null;
		// Passing null makes CreateFloorTilemapData allocate a new set, so tiles holds only this
		// build's voxels.
		CreateFloorTilemapData(ref tiles, buildInfo.GetAxisBoundsPoints(0), buildInfo.GetAxisBoundsPoints(1), buildInfo.GetAxisBoundsPoints(2));
		var floorDef = MachineManager.instance.machineDefinitionRefLookup[(uint)MachineTypeEnum.Floor];
		foreach (Vector3Int tile in tiles)
			floorDef.BuildGenericHelper(0, tile, floorDef.MACHINE_ID, forceBuild, true);

		// We should always alert the player their connectivity is down when they place down floors, or build walls/wall pillars, basically anything that creates a face and not "empty space".
		if (MachineManager.instance.powerState != null)
			MachineManager.instance.powerState.RecalculateIndicatorFlags();

		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Reassemble()
	{ 
	}
	#endregion //Networking

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateStartPoint(Vector3 placementPosition)
	{
		// The start point always moves; the end point follows it only until a drag has fixed one.
		startPoint = placementPosition;
		if (!useEndPoint)
			endPoint = placementPosition;
		// Refreshing first matters because CheckBuildIsValid reads the tile offsets that
		// RefreshDisplayPositions writes; on failure it also clears curGridPlacement.snapped.
		RefreshHolograms();
		hologramManager.lastHitTransformIsInValidState = CheckBuildIsValid(ref curGridPlacement);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateEndPoint(Vector3 point)
	{
		useEndPoint = true;

		endPoint = point;

		int[] defDims = new int[2];
		// Bounds come from the corners written by the last OnRotationRefresh, before this endPoint
		// is applied.
		Vector3Int dims = floorBuildInfo.GetBounds();

		switch (myCurrentPerspective)
		{
			case PlayerBuilder.Perspective.Rotation:
				// Rotation counts along the longer horizontal side and the height, while Placement
				// counts along x and z.
				defDims = new int[2] { Mathf.Max(Mathf.Abs(dims.x), Mathf.Abs(dims.z)), Mathf.Abs(dims.y) };
				break;
			default:
				defDims = new int[2] { dims.x, dims.z };
				break;
		}

		// Tile counts round up: bounds of 3 span 4 voxels, and with size.x of 2 that gives
		// ceil(4/2) = 2. The second count uses size.z.
		int numX = Mathf.CeilToInt(((float) (Mathf.Abs(defDims[0]) + 1)) / curGridPlacement.size.x);

		if (numX < 0)
			numX *= -1;

		int numZ = Mathf.CeilToInt(((float) (Mathf.Abs(defDims[1]) + 1)) / curGridPlacement.size.z);

		if (numZ < 0) //arithmetic negatives suck but this makes amount correct
			numZ *= -1;

		// For example, 2 tiles across and 3 along gives 6 holograms.
		SetHologramCount(numX * numZ);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool CheckCanBuildFloor(in Vector3Int pos, BuilderInfo info, GridManager gm, VoxelManager vm)
	{
		// A voxel can take a floor when the builder info reports no tile offset for it.
		return info.GetTileOffset(pos, vm) == Vector3.zero;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool CheckCanBuildFloor(ref GridInfo gridInfo, GridManager gm, VoxelManager vm)
	{
		Vector3Int pos = GridManager.WorldToVoxelPosition(gridInfo.worldGridPosition);
		// The static variant reads the builder info from the player's current selection.
		return Player.instance.builder.CurrentBuilderInfo.GetTileOffset(pos, vm) == Vector3.zero;
	}

	#region HologramUI

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SetGridDimensions(Transform dimensionsBox)
	{
		Vector3Int dims = GetGridCursorDimensions();
		dimensionsBox.rotation = Quaternion.Euler(0, myCurrentYawRotation, 0);


		switch (myCurrentPerspective)
		{
			case PlayerBuilder.Perspective.Rotation:
				dimensionsBox.localScale = new Vector3(dims.x, dims.y, dims.z);
				break;
			default:
				dimensionsBox.localScale = new Vector3(dims.x, dims.y, dims.z);
				break;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetHologramCount(int count)
	{
		// Any count change marks the current hologram as not validated.
		curHologramIsValid = false;

		// When the count shrinks or stays the same, only the active number changes; the extra
		// objects stay in the pool and no refresh runs here.
		if (count <= numActiveHolograms)
		{
			numActiveHolograms = count;
			return;
		}

		for (int i = floorHolograms.Count; i < count; i++)
		{
			floorHolograms.Add(new GameObject(nameof(StreamedHologramData)).AddComponent<StreamedHologramData>());
			// Passing false keeps the new hologram's local transform when it is parented under the
			// hologram manager.
			floorHolograms[i].transform.SetParent(hologramManager.transform, false);
		}

		numActiveHolograms = count;
		RefreshHolograms();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshHolograms()
	{
		switch (myCurrentPerspective)
		{
			case PlayerBuilder.Perspective.Rotation:
				OnRotationRefresh();
				break;
			default:
				OnRotationRefresh();
				break;
		}

		// Every pooled hologram is hidden first and then the first numActiveHolograms are shown
		// again, so holograms left over after shrinking stay hidden.
		for (int i = 0; i < floorHolograms.Count; ++i) //turn off extra holograms
		{
            var curHolo = floorHolograms[i];
			curHolo.SetVisible(false);
        }

        for (int iter = 0; iter < numActiveHolograms; iter++)
		{
			StreamedHologramData curHolo = floorHolograms[iter];
            if (curHolo.visible == false)
				curHolo.SetVisible(true);

			// RefreshDisplayPositions finds the index with IndexOf, so each tile's position along
			// the drag follows pool order.
			RefreshDisplayPositions(ref curHolo);

			curHolo.UpdateMachineDataVisuals();
		}
	}
	#endregion //HologramUI

	#region HologramBuildValidation

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool CheckBuildIsValid(ref GridInfo gridInfo)
	{
		for (int i = 0; i < numActiveHolograms; i++)
		{
			// Any active tile with a nonzero offset fails the whole floor and clears snapped on
			// the caller's placement.
			if (!(floorHolograms[i].offset == Vector3.zero))
			{
				gridInfo.snapped = false;
				return false;
			}
		}
		return true;
	}
    #endregion //HologramBuildValidation

    #region PositionHelpers

	[MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 GetPos(int index)
	{
		Vector3 ret;
		switch (myCurrentPerspective)
		{
			case PlayerBuilder.Perspective.Rotation:
				// Holograms sit at fractions (index+1)/n from start to end, so the last lands on
				// endPoint and none on startPoint; with n = 4 the fractions are 0.25, 0.5, 0.75
				// and 1.
				ret = Vector3.Lerp(startPoint, endPoint, 1.0f * (index + 1) / numActiveHolograms);
				break;
			default:
				ret = Vector3.Lerp(startPoint, endPoint, 1.0f * (index + 1) / numActiveHolograms);
				break;
		}

		return ret;
	}

    #endregion

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void CreateFloorTilemapData(ref HashSet<Vector3Int> floorMap, Vector2Int xBounds, Vector2Int yBounds, Vector2Int zBounds)
	{
		// A null set is allocated here, which is how Build gets a fresh set for its tiles.
		if (floorMap == null)
			floorMap = new HashSet<Vector3Int>();

		// Bounds are inclusive at both ends: x (0,1), y (0,0) and z (0,2) add 6 voxels.
		for (int x = xBounds.x; x <= xBounds.y; x++)
			for (int y = yBounds.x; y <= yBounds.y; y++)
				for (int z = zBounds.x; z <= zBounds.y; z++)
					floorMap.Add(new Vector3Int(x, y, z));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnRotationRefresh()
	{
		floorBuildInfo.startCorner = GridManager.WorldToVoxelPosition(startPoint);
		// The drag vector is rotated about y by the yaw plus the build info rotation, pivoting on
		// startPoint; with a total of 90, a drag of (2,0,0) becomes (0,0,-2).
		Vector3 rotatedEnd = startPoint + Quaternion.Euler(0, myCurrentYawRotation + floorBuildInfo.rotation, 0) * (endPoint - startPoint);
		floorBuildInfo.endCorner = useEndPoint ? GridManager.WorldToVoxelPosition(rotatedEnd) : floorBuildInfo.startCorner;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshDisplayPositions(ref StreamedHologramData curHolo)
	{
		Vector3 pos = GetPos(floorHolograms.IndexOf(curHolo));
		// The offset is what the builder info reports for the voxel under this hologram. It is
		// added to the displayed position, and a nonzero value fails CheckBuildIsValid.
		curHolo.offset = curBuilderInfo.GetTileOffset(GridManager.WorldToVoxelPosition(pos), VoxelManager.instance);
		curHolo.dimensions = curGridPlacement.size;
		curHolo.SetTransform(pos + curHolo.offset, Quaternion.Euler(0, myCurrentYawRotation, 0));
		// The local transform is set from the stored position and rotation, so the hologram sits
		// relative to the hologram manager it is parented to.
		curHolo.transform.localPosition = curHolo.position;
		curHolo.transform.localRotation = curHolo.rotation;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateFaceVisibility(BuilderInfo.PlaceableFaces face, bool visible, bool illegalOverlap)
	{
		for (int i = 0; i < numActiveHolograms; i++)
		{
			// Faces are children by index; holograms with no transform, or with fewer children
			// than the face index, are skipped.
			Transform holoTransform = floorHolograms[i].to;
			if (holoTransform != null && (int)face < holoTransform.childCount)
				holoTransform.GetChild((int)face).gameObject.SetActive(visible || illegalOverlap);
		}
	}
}
