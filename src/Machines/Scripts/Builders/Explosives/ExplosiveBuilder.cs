/*
 * Places explosives from the player's hologram and rebuilds them from network actions. OnShow
 * makes a fresh ExplosiveBuildInfo for the selected definition. On a build press the grid check
 * runs, PreBuild copies the hologram's offset, orientation and blast direction into that info, and
 * the static Build creates the machine and passes the info to InstanceDataSetter.
 * GenerateNetworkData stamps the current grid placement onto the same info object, so it carries
 * PreBuild's vectors only after PreBuild has run.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;

public class ExplosiveBuilder : ProceduralBuilder
{
	public ExplosiveBuildInfo newBuildInfo;
	public override bool canRotate
	{ [MethodImpl(MethodImplOptions.NoInlining)] get { return true; } }


	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnShow()
	{
		// The current builder info is cast to IMachineDefinition both to store it and to read
		// MACHINE_ID; the explicit cast throws if the selected builder info is not a definition.
		newBuildInfo = new ExplosiveBuildInfo { machineDef = (IMachineDefinition)curBuilderInfo, machineId = ((IMachineDefinition)curBuilderInfo).MACHINE_ID };
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnReset()
	{
		// default clears the reference to null, so OnShow has to run again before the next build
		// or network request.
		newBuildInfo = default;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool OnBuildPress()
	{
        GridManager gridMan = BuildingManager.instance.gm;

        // Returns false without building when there is no hologram, or when the grid rejects the
        // hologram's position, size, rotation and inside flag.
        if (myHolo == null || !gridMan.CheckCanBuild(hologramManager.currentTransform.position, hologramManager.currentDimensions, hologramManager.currentTransform.rotation, hologramManager.isInside))
            return false;

        PreBuild();

        // A local press takes resources from the player and leaves forceBuild false, so the grid
        // rules still apply.
        bool result = Build(newBuildInfo, true, false);

        PostBuild();

		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override BuildMachineAction GenerateNetworkData()
	{
		newBuildInfo.SetPlacement(curGridPlacement);
		return new ExplosiveBuildAction { info = newBuildInfo };
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool BuildFromNetworkData(NetworkBuildInfo buildInfo, bool forceBuild)
	{
		// Network builds do not take resources from the local player; the sender decides whether
		// to force the build.
		return Build((ExplosiveBuildInfo)buildInfo, false, forceBuild);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool Build(ExplosiveBuildInfo buildInfo, bool removeResources, bool forceBuild, ExplosiveVisuals logObj = null)
	{
		// The hologram is only passed through to the second overload; BuildImmediate receives a
		// copy of buildInfo as a SimpleBuildInfo.
		HologramPreview currentHologram = MachineManager.instance.buildingHologram;

		//Instantiate a new machine of the correct type and initialize it with build info information
		var generatedInstance = MachineInstanceDefaultBuilder.BuildImmediate(buildInfo.GetCopyAs<SimpleBuildInfo>(), forceBuild);

		return Build(removeResources, forceBuild, buildInfo, currentHologram, generatedInstance, logObj);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool Build(bool removeResources, bool forceBuild, ExplosiveBuildInfo buildInfo, HologramPreview currentHologram, GenericMachineInstanceRef generatedInstance, ExplosiveVisuals logObj)
    {
        // If the generated instance is not valid, this returns before the player's inventory is
        // touched.
        if (!generatedInstance.IsValid())
            return false;
        if (removeResources)
            Player.instance.inventory.TryRemoveResources(generatedInstance.builderInfo, 1);
        new InstanceDataSetter { buildInfo = buildInfo }.SetInstanceData(ref generatedInstance.GetTyped<ExplosiveInstance>());
        return true;
    }

    public sealed class InstanceDataSetter { public ExplosiveBuildInfo buildInfo; [MethodImpl(MethodImplOptions.NoInlining)] public void SetInstanceData(ref ExplosiveInstance inst) { } }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PreBuild()
    {
        // Must run before Build so that the placed charge keeps the offset, orientation and blast
        // direction shown in the preview.
        newBuildInfo.visualPositionOffset = hologramManager.currentExInst.visualPositionOffset;
		newBuildInfo.visualOrientation = hologramManager.currentExInst.visualOrientation;
		newBuildInfo.blastDirection = hologramManager.currentExInst.blastDirection;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PostBuild()
	{
		
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SetGridDimensions(Transform dimensionsBox)
	{
		//Setting the size of the cube/grid to the size of the loaded prefab dimensions (Cube is assumed center oriented)
		dimensionsBox.localScale = new Vector3(curGridPlacement.size.x, curGridPlacement.size.y, curGridPlacement.size.z);
		// The box matches the placement size and is shifted by half a size in +x, -y and -z, then
		// snapped to the grid; a 2x2x2 placement gives FloatToGrid of (1, -1, -1).
		dimensionsBox.localPosition = GridManager.FloatToGrid(new Vector3(curGridPlacement.size.x * 0.5f, -curGridPlacement.size.y * 0.5f, -curGridPlacement.size.z * 0.5f));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUpdate()
	{
		//Switch from placement and rotating build
		bool snapPerspective = InputHandler.instance.TogglePerspective;
		// A toggle press switches Rotation to Placement and any other perspective to Rotation.
		if (snapPerspective)
		{
			if (currentPerspective == PlayerBuilder.Perspective.Placement)
				currentPerspective = PlayerBuilder.Perspective.Rotation;
			else
				currentPerspective = PlayerBuilder.Perspective.Placement;
		} 
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool CheckBuildIsValid(ref GridInfo gridInfo)
	{
        // Only a snapped grid position counts as a valid build spot.
        if (gridInfo.snapped)
        {
            return true;
        }
		else
			return false;
	}
}
