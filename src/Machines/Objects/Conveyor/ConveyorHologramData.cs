/*
 * Hologram for one previewed conveyor belt, tied to slot hologramIndex of its definition's
 * StreamedBeltHolograms. The first preview for a slot instantiates the prefab and keeps it as that
 * slot's visibleBelt, and later previews clone that object under this transform. SetupBuildEffect,
 * Build and BuildLoop then store the effect settings, stamp a start time and advance progress from
 * network time.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Mirror;
using Pumpkin.Conveyors;

public partial class ConveyorHologramData : StreamedHologramData
{
  public ConveyorDefinition conveyorDef;
  public ConveyorVisuals conveyorPrefab;
  public ConveyorInstance.BeltShape curShape;
  public int numBelts;
  public int beltIndex;
  public bool buildBackwards;

  public override void GetNewHologramPreview()
  {
    // A ref to the slot, so storing visibleBelt changes the shared array.
    ref var ent = ref conveyorDef.streamedData.entries[hologramIndex];
    if (ent.visibleBelt == null)
    {
      // were using default visuals
      go = GameObject.Instantiate(conveyorPrefab).gameObject;
      UpdateMachineDataVisuals();
      // The belt and every child go onto the zone build layer.
      go.layer = BuildingData.ZONE_BUILD_LAYER;
      foreach (var tras in go.transform.GetAllChildrenAndSelf())
      {
        tras.gameObject.layer = BuildingData.ZONE_BUILD_LAYER;
      }

      // hack to make sure were highlighted...
      go.GetComponent<Highlightable>().WhenHighlighted(true);
      ent.visibleBelt = go;
    }
    else
    {
      var newGO = GameObject.Instantiate(ent.visibleBelt.gameObject);
      to = newGO.transform;
      to.parent = transform;
      UpdateMachineDataVisuals();
      newGO.layer = BuildingData.ZONE_BUILD_LAYER;
      foreach (var tras in newGO.transform.GetAllChildrenAndSelf())
      {
        tras.gameObject.layer = BuildingData.ZONE_BUILD_LAYER;
      }
      go = newGO;
    }
  }

  public override void AbandonHologramPreview(bool immediatelyRecycle = false)
  {
    // Indices past the slot array are not unlocked, but the base cleanup still runs.
    if (conveyorDef.streamedData.arrayLength > hologramIndex)
      conveyorDef.streamedData.entries[hologramIndex].UnlockHologram();
    base.AbandonHologramPreview(immediatelyRecycle);
  }

  public void SetupBuildEffect(bool isErasing, int numBelts, int beltIndex, bool buildBackwards, MachineInstanceRef<ConveyorInstance> myInstRef)
  {
    if (isErasing)
    {
      ref var inst = ref myInstRef.Get();
      var def = (ConveyorDefinition)myInstRef.builderInfo;

      ref var instanceSplitter = ref def.GetInstanceSplitterData();
      ref var splitterParams = ref instanceSplitter.partition.parameters;

      // An erased belt reverts to Straight, and SplitterHelper gets its own index and old shape to
      // update the per-shape counts.
      int oldId = ConveyorInstance.ChangeShape(ref inst, ConveyorInstance.BeltShape.Straight);
      ConveyorInstance.SplitterHelper(in splitterParams, new[] { inst }, myInstRef.index, oldId);
    }

    this.numBelts = numBelts;
    this.beltIndex = beltIndex;
    this.buildBackwards = buildBackwards;
    conveyorDef.streamedData.entries[hologramIndex].SetupConveyorBuildEffect(isErasing, numBelts, beltIndex, buildBackwards);
  }
  public override void Build()
  {
    // The build effect lasts 2 seconds.
    conveyorDef.streamedData.entries[hologramIndex].BeginConveyorBuildEffect(2f);
  }

  public override bool BuildLoop(int startTick, int curTick)
  {
    ref var entry = ref conveyorDef.streamedData.entries[hologramIndex];
    entry.ConveyorBuildEffectLoop(NetworkClient.localTimeInFixedUpdate - entry.startTime);
    // Progress is set from elapsed network time, and every call returns false.
    return false;
  }
}
