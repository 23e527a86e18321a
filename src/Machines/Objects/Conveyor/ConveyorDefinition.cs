/*
 * Definition for conveyor machines: it sets up each instance's resource buffers, connects a newly
 * built belt to one neighbouring belt or machine, tells neighbours when a belt is removed, and
 * saves and restores the resources riding a belt. A shared int array indexed by BeltShape counts
 * instances per shape; removal decrements it, and loading passes it to
 * ConveyorInstance.SplitterHelper. StreamedBeltHolograms holds FULL_SIZE slots that
 * ConveyorHologramData indexes by hologram number to run the build animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Pool;
using Mirror;
using Object = UnityEngine.Object;
using Pumpkin.Conveyors;
using MessagePack;

public partial class ConveyorDefinition : MachineDefinition<ConveyorInstance, ConveyorDefinition>
{
  public float beltSpeed;
  public InstanceSplitterData instanceSplitterData;
  /// <summary>
  /// CastRes returns a ref to this single static, so each call overwrites the previous result; use
  /// it before calling again.
  /// </summary>
  public static ResTransportData castResult;
  public PoolableBuildEffect breakEffect;
  public bool PowersOtherMachines;
  public readonly StreamedBeltHolograms streamedData = new StreamedBeltHolograms();

  public class StreamedBeltHolograms
  {
    public readonly StreamedBeltHologram[] entries = new StreamedBeltHologram[ConveyorBuilder.FULL_SIZE];

    public int arrayLength
    {
      get { return entries.Length; }
    }
  }

  public struct StreamedBeltHologram
  {
    public GameObject visibleBelt;
    public bool isErasing;
    public int numBelts;
    public int beltIndex;
    public bool buildBackwards;
    public float startTime;
    public float effectDuration;
    public float effectProgress;

    /// <summary>
    /// Resets only the effect timing and erase flag; the cached belt object and belt counts stay.
    /// </summary>
    public void UnlockHologram()
    {
      isErasing = false;
      startTime = 0;
      effectDuration = 0;
      effectProgress = 0;
    }

    public void SetupConveyorBuildEffect(bool isErasing, int numBelts, int beltIndex, bool buildBackwards)
    {
      this.isErasing = isErasing;
      this.numBelts = numBelts;
      this.beltIndex = beltIndex;
      this.buildBackwards = buildBackwards;
    }

    public void BeginConveyorBuildEffect(float duration)
    {
      // Stamped with network client time, which BuildLoop subtracts to get elapsed time.
      startTime = NetworkClient.localTimeInFixedUpdate;
      effectDuration = duration;
      effectProgress = 0;
    }

    public void ConveyorBuildEffectLoop(float elapsed)
    {
      // With duration 2 and 0.5 elapsed, progress is 0.25; it clamps at 1 past the end, and a zero
      // or negative duration finishes at once.
      effectProgress = effectDuration <= 0 ? 1 : Mathf.Clamp01(elapsed / effectDuration);
    }
  }

  public struct InstanceSplitterData
  {
    public SplitterPartition partition;
  }

  public struct SplitterPartition
  {
    public int[] parameters;
  }

  public ref InstanceSplitterData GetInstanceSplitterData()
  {
    // Allocated on first use with one counter per belt shape.
    instanceSplitterData.partition.parameters ??= new int[(int)ConveyorInstance.BeltShape.NumTypes];
    return ref instanceSplitterData;
  }

  public void RemoveFromInstanceSplitter(int id, ref ConveyorInstance erasedInstance)
  {
    ref var counts = ref GetInstanceSplitterData().partition.parameters;
    // The count never drops below zero, even on a repeated removal.
    counts[(int)erasedInstance.beltShape] = Mathf.Max(0, counts[(int)erasedInstance.beltShape] - 1);
  }

  public bool Contains(ConveyorInstance inst, out GenericMachineInstanceRef id)
  {
    if (myMachineList.Contains(ref inst, out var index))
    {
      // The reference combines the list index, the conveyor type and the instance ID stored at
      // that index.
      id = new GenericMachineInstanceRef(index, GetInstanceType(), myMachineList.instanceIds[index]);
      return true;
    }
    id = default;
    return false;
  }

  public static ref ResTransportData CastRes(ref ResourceStack stack)
  {
    castResult = default;
    castResult.resId = stack.id;
    castResult.amount = stack.count;
    castResult.backingRes = stack;
    return ref castResult;
  }

  public override MachineTypeEnum GetInstanceType()
  {
    return MachineTypeEnum.Conveyor;
  }

  public override FunctionContainerForMachineInstance<ConveyorInstance> CreateResourceContainerImplementation()
  {
    return new FunctionContainerForMachineInstance<ConveyorInstance> { getAllResourcesOnDeconstruct = ConveyorInstance.GetAllResourcesOnDeconstruct };
  }

  public override void InitInstance(ref ConveyorInstance newInstance)
  {
    newInstance.myDef = this;
    // A new belt starts with its main output not feeding belts; streamed entries and
    // curResPositions share one array of MACHINE_CAPACITY slots.
    newInstance.mainOutputRef.dontOutputToBelts = true;
    newInstance.streamedState.entries = newInstance.curResPositions = new ResTransportData[ConveyorInstance.MACHINE_CAPACITY];
  }

  public override void OnBuild(MachineInstanceRef<ConveyorInstance> instRef, in SaveState.BuildableSaveData saveData)
  {
    // we could possible move this to:
    // init instance, if we have even one machineId in the resources we're contructing right away I think
    base.OnBuild(instRef, saveData);
    // when we build, we have to check for any conveyors we collide with, to see if we should convert...
    var list = MultiMetalClusterDetector.CheckConnections(instRef, ConveyorInstance.conveyorPathfinder, out var depot);
    if (depot.IsValid())
    {
      // The depot joins the candidates under the same cell hash the depot constructor of
      // ConveyorConnection uses.
      var c = new ConveyorConnection(depot, depot.Get().conveyorStates[0].lookupPoint);

      // may not want to check for port, if the port connection point is not a machine or port...
      list.Add(c);
    }

    // With only a default case, this block runs for any candidate count, zero included.
    switch (list.Count)
    {
      default:
        // given the pathfinding works out the next belt for conveyors and Conveyors build prior to depots/ports
        // we should be able to assume a machine is not a conveyor if this is being called
        var connections = list;
        // The pooled list goes back to the pool when the using block ends.
        using (ListPool<IUntypedMachineInstance>.Get(out var machines))
        {
          foreach (var singleCon in connections)
          {
            machines.Add(singleCon.machineRef.GetReadonlyUntyped());
          }
          ref var conveyor = ref instRef.Get();

          foreach (var m in machines)
          {
            if (m is ConveyorInstance inst)
            {
              conveyor.Join(instRef, instRef.AsGeneric(), m);
              // The first belt among the candidates is joined and the search ends.
              break; // only build 1 conveyor under us, ignore other belts...
            }
            else
            {
              // no belt, check each other structure until we find a connection that is allowed
              var forward = m.forward;
              if (conveyor.CanConnect(forward, instRef.AsGeneric(), m))
              {
                // The count includes m's own entry, so more than one means another candidate sits
                // at or after m in the list, and m is skipped.
                var less = connections.FindAll(c => machines.IndexOf(c.machineRef.GetReadonlyUntyped()) >= machines.IndexOf(m));
                if (less.Count > 1)
                {
                  // theres another thing on the path we want to hit, check that
                  continue;
                }
                // The connection is added and its state updated as an output, and the search ends.
                conveyor.AddConnectionAndUpdate(connections[machines.IndexOf(m)]);
                conveyor.UpdateConnectionState(false);
                break;
              }
            }
          }
        }
        break;
    }
  }

  public override void OnDeconstruct(ref ConveyorInstance erasedInstance)
  {
    ref var list = ref this.myMachineList;
    if (list.Contains(ref erasedInstance, out var id))
    {
      var instance = list.GetRefFromIndex(id);
      // A null connection list is treated as empty.
      foreach (var conn in instance.connections ?? new List<ConveyorConnection>())
      {
        // Only belt and port neighbours are told; depot links carry a hashed index that is not a
        // list index.
        if (!conn.IsConveyor() && !conn.IsPort())
        {
          // depot connection, its index is arbitrary
          continue;
        }
        // Ref parameters can't be captured by a lambda, so a copy of the erased instance is
        // passed.
        var erased = erasedInstance;
        list.ApplyRefFromIndex(conn.machineRef.index, (ref ConveyorInstance singleInst) => singleInst.OnBeltRemoved(ref erased));
      }
      
      // this is possibly not the best split...
      GlobalMachineManager.GetRef<ConveyorDefinition>().RemoveFromInstanceSplitter(id, ref erasedInstance);
    }
  }

  public override MachineInstanceList<ConveyorInstance, ConveyorDefinition> GenerateMachineList()
  {
    return new SimpleMachineList<ConveyorInstance, ConveyorDefinition>(this, 250, 5000);
  }

  public override void CacheUpdateDelegates()
  {
    updateStates = UpdateStreamedVisuals;
  }

  public static void UpdateStreamedVisuals(ref ConveyorInstance inst,
    ref StreamedMachineData<ConveyorInstance, ConveyorDefinition> streamedData, float dt)
  {
    // Each streamed entry's visible resources update independently.
    for (int i = 0; i < streamedData.numEntries; i++)
    {
      // these effectively are independent
      streamedData.entries[i].visibleResources.UpdateResources();
    }
  }

  public override void InitStreamingDataFunctions(
    ref StreamedMachineData<ConveyorInstance, ConveyorDefinition> streamedData, ref ConveyorInstance inst)
  {
    // Only the first streamed entry gets a resource model.
    streamedData.entries[0].visibleResources = new ControlledMachineModel<ConveyorInstance>(this)
    {
    };
  }

  public List<ResTransportData> GetResourceStateList(in ConveyorInstance inst)
  {
    // no state, return null...
    if (!GlobalMachineManager.GetRef<ConveyorDefinition>().Contains(inst, out var id))
      return null;

    var machine = GlobalMachineManager.GetMachineFromRef(new MachineInstanceRef<ConveyorInstance>(id));
    ref var streamedState = ref machine.streamedState;

    var entries = streamedState.entries;
    if (machine.streamedState.numEntries != inst.curResCount)
    {
      return null;
    }
    var ret = new List<ResTransportData>();
    for (int i = 0; i < inst.curResCount; i++)
    {
      ref var stateEl = ref entries[i];
      // A negative amount marks a slot whose resource is gone, and it is left out.
      if (stateEl.amount < 0)
      {
        // empty resource
        continue;
      }

      // we can avoid this with addsorted
      ret.QuickAdd(stateEl, i * ConveyorInstance.LENGTH_SCALE);
    }
    // Entries are added tagged with slot × LENGTH_SCALE and then sorted.
    ret.QuickSort();
    return ret;
  }


  public override void SaveStateData(ref ConveyorInstance inst, ref SaveState.BuildableSaveData saveData)
  {
    using (ListPool<ResTransportData>.Get(out var temp))
    {
      // The shape is written first, so an instance that is not registered still saves its last
      // shape.
      saveData.extraData = new ConveyorDefinition.ConveyorVisStateData
      {
        lastShape = inst.beltShape
      };

      if (!GlobalMachineManager.GetRef<ConveyorDefinition>().Contains(inst, out var id))
      {
        return;
      }

      var machine = GlobalMachineManager.GetMachineFromRef(new MachineInstanceRef<ConveyorInstance>(id));
      ref var streamedState = ref machine.streamedState;


      var entries = streamedState.entries;
      for (int i = 0; i < inst.curResCount; i++)
      {
        ref var stateEl = ref entries[i];
        if (stateEl.amount < 0)
        {
          // amt is < 0 when the visible we created this based on no longer has a resource...
          continue;
        }
        temp.Add(stateEl);
      }

      // Resources, shape and the give and take counters go into the save data.
      saveData.SetExtraData(new ExtraGridBeltSaveData
          {
            resources = temp.ToArray(),
            shape = inst.beltShape,
            giveNum = inst.nextGiveIndex,
            takeNum = inst.nextTakeIndex
          });
    }
  }

  [Serializable]
  public struct ConveyorVisStateData
  {
    public ConveyorInstance.BeltShape lastShape;
  }

  [Serializable]
  public class ExtraGridBeltSaveData
  {
    public ConveyorInstance.BeltShape shape;
    public ResTransportData[] resources;
    public int takeNum;
    public int giveNum;
  }

  public override void LoadStateData(ref ConveyorInstance inst, in SaveState.BuildableSaveData saveData)
  {
    if (saveData.HasExtraData())
    {
      var visData = saveData.ConvertExtraData<ExtraGridBeltSaveData>();
      ref var def = ref GlobalMachineManager.GetRef<ConveyorDefinition>();
      ref var splitters = ref def.GetInstanceSplitterData();

      ref var splitterParams = ref splitters.partition.parameters;

      if (!GlobalMachineManager.GetRef<ConveyorDefinition>().Contains(inst, out var id))
      {
        return; // invalid instance, woops!
      }

      var machine = GlobalMachineManager.GetMachineFromRef(new MachineInstanceRef<ConveyorInstance>(id));

      // Restores the saved shape and passes the old shape to SplitterHelper to adjust the
      // per-shape counts.
      int oldId = ConveyorInstance.ChangeShape(ref inst, visData.shape);
      var instanceData = new ConveyorInstance[] { inst };
      ConveyorInstance.SplitterHelper(in splitterParams, instanceData, GenericMachineInstanceRef.INVALID_ID, oldId);


      ref var portDef = ref GlobalMachineManager.GetRef<AssemblerDefinition>();
      ref var resourceManager = ref ResourceManager.GetInstance();


      // step 2 - fix all the position data of our resources
      if (visData is ExtraGridBeltSaveData extraData)
      {
        bool set = false;
        // Slots on the belt come from its length: myLength 3·LENGTH_SCALE gives 3; a saved take of
        // 7 caps tK at 4 and a give of 5 caps gK at 3.
        var num = Mathf.RoundToInt(machine.myLength / ConveyorInstance.LENGTH_SCALE);
        var tK = Mathf.Min(num + 1, extraData.takeNum);
        var gK = extraData.giveNum;
        gK = Mathf.Min(gK, num);

        for (int i = 0; i < extraData.resources.Length; i++)
        {
          ref var res = ref extraData.resources[i];
          var restockable = res.restockable;
          var metal = res.metalValue;
          ResTransportStateData data = default;
          data.transitDone = 0;
          if (res.IsMachine)
          {
            // A machine-backed resource is re-added as a machine and then skipped by the set check
            // below, so it gets no position handling.
            set = true;
            var convey = instanceData[0];
            convey.AddMachine(portDef.GrabServerStateFromPersistedState(res.resId), 0, out var done);
            if (done == null)
            {
              Pumpkin.Debugger.LogError("Couldn't find a machine for an input port...");
              continue;
            }
            data.backingMachineRef = new MachineInstanceRef<AssemblerInstance>(done);
          }

          if (set)
          {
            set = false;
            continue; // we've already set it = we were handling the raw resource
          }
          // The saved position, divided by LENGTH_SCALE, gives the slot the resource sat in.
          var j = (int)((res.pos / ConveyorInstance.LENGTH_SCALE));
          res.backingRes.Recreate(res.resId);

          // Slots below gK are only restocked in place and never re-added as moving resources.
          if (j < gK)
          {
            if (j < tK)
            {
              // A fresh copy is fetched by index, changed, and written back through
              // ApplyRefFromIndex.
              var nextId = machine.list.GetIdFromEntry(ref instanceData[0], out var container);
              instanceData[0] = container.GetRefFromIndex(nextId);
              switch (res.resId == GenericMachineInstanceRef.INVALID_ID)
              {
                case true:
                  Pumpkin.Debugger.LogError("found a port filled with a 0 (none) resource...");
                  break;
                case false:
                  // The slot index wraps into the buffer with MACHINE_CAPACITY.
                  instanceData[0].curResPositions[j % ConveyorInstance.MACHINE_CAPACITY].AddRestockable(restockable, metal);
                  portDef.OnRestockPickup(res.resId, ref instanceData[0], restockable, metal);
                  break;
              }

              container.ApplyRefFromIndex(nextId, (ref ConveyorInstance entry) => entry = instanceData[0]);
            }
            // partially filled with exiting
            // this is essentially the only change that PICKING or other effects would have
            // which is why this isnt part of the other if statement...
            continue; // dont remake it, just this
          }

          ref var other = ref CastRes(ref res.backingRes);
          portDef.CloneRestockableData(res.backingRes, out data.DoubleRestockable, true);

          // finally, itll always be moving in the same direction (otherwise we wouldnt be backed...)
          resourceManager.DetermineResourceDirection(instanceData, in j, 0, out _, out var direction);
          portDef.OnUnstockResource(res.resId, ref instanceData[0], other.restockable, other.metalValue);

          // insert the resource into our "prior state" so we make it back up the train
          ref var temp = ref instanceData[0].curResPositions[j % ConveyorInstance.MACHINE_CAPACITY];
          temp.travelingDir = direction;

          // Remaining resources are appended after those already on the belt.
          inst.AddResAt(res, inst.curResCount);
        }
      }
    }
  }

  public static ConveyorDefinition GetFromIndex(int index)
  {
    var defs = GameDefines.instance.buildableResources.FindAll(b => b is ConveyorDefinition);
    // Indices count only conveyor definitions, in buildableResources order; an out-of-range index
    // returns null.
    return index >= 0 && index < defs.Count ? (ConveyorDefinition)defs[index] : null;
  }

  public static void AttachToUnderneathArea(ref TransitCableInstance inst, Area area)
  {
    area.attachedMachines.Add(new MachineInstanceRef<TransitCableInstance>(inst));
  }

  public static void AttachToOverhangingArea(ref TransitCableInstance inst, Area area)
  {
    area.attachedMachines.Add(new MachineInstanceRef<TransitCableInstance>(inst));
  }
}
