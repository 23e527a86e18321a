/*
 * Holds the state of one conveyor placement in progress: a list of straight chain segments, the
 * belt resources tied to it, and flags the builder flips while the player drags. Chain segments
 * are turned into grid cells by ConveyorInstance.EnumerateChainPoints, which GetLastPoint walks,
 * while CountChainPoints sums their lengths directly. Resources past the chain's total point count
 * are treated as orphans. Clone copies the chain and resource lists into fresh lists, so the
 * builder can clear its own copy after handing one to the network.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using MessagePack;

[System.Serializable]
public class ConveyorBuildInfo : MultiBuildInfo
{
  public bool isReversed;
  public List<ChainData> chainData;
  public string ownerID;
  public bool isBuilding;
  public bool snapToGridVisual;
  public bool fromBackwards;
  public int cutoffResultingFromLastRes;
  public int orphans;
  public BeltResources resources = new BeltResources();
  public ResourceCost nextCost;
  public override BuilderInfo.BuilderType builderType => BuilderInfo.BuilderType.ConveyorBuilder;

  [Serializable]
  public struct ChainData
  {
    public int rotation;
    public ConveyorInstance.BeltShape shape;
    public Vector3Int start;
    public int count;
    public int rotationBefore;

    public void ApplyRotationBefore(int rotation)
    {
      rotationBefore = rotation;
    }

    public bool RotIsX()
    {
      // Rounds to whole quarter turns, so 90 and 270 give odd counts (true) and 0 and 180 give
      // even ones (false); -90 rounds to -1, whose remainder is also non-zero.
      return Mathf.RoundToInt(rotation / 90f) % 2 != 0;
    }

    public override string ToString()
    {
      return $"{{rotation: {rotation}, shape: {shape}, start: {start}, count: {count}}}";
    }
  }


  [Serializable]
  public struct BeltResource
  {
    public int resId;
    public uint machineId;
  }

  [Serializable]
  public class BeltResources : List<BeltResource>
  {
    public bool full
    {
      // FULL_SIZE is 256, so the list counts as full from its 256th entry on.
      get { return Count >= ConveyorBuilder.FULL_SIZE; }
    }

    public bool HasMachineInfo()
    {
      // A machineId of 0 marks a plain resource with no machine attached.
      return Exists(r => r.machineId != 0);
    }

    public override string ToString()
    {
      return Count.ToString();
    }
  }

  public bool TestResourcesAvailable(RequiredResource cost)
  {
    return Player.instance.inventory.metalResources >= cost.metalCost;
  }

  public bool CanBuild(RequiredResource cost)
  {
    return curCount < quantity && TestResourcesAvailable(cost);
  }

  public int CountChainPoints()
  {
    int total = 0;
    foreach (var c in chainData)
    {
      // Abs is taken because a chain's count can be negative, and every chain still covers that
      // many points.
      total += Mathf.Abs(c.count);
    }
    return total;
  }

  public bool IsOrphan(int index)
  {
    // With chains totalling 5 points and 7 resources, indices 5 and 6 are orphans; indices below 5
    // and at or above the resource count are not.
    return index < resources.Count && index >= CountChainPoints();
  }

  public void RemoveAt(int index)
  {
    resources.RemoveAt(index);
  }

  public Vector3 GetLastPoint()
  {
    // With no chains there is no last point, and the origin is returned.
    if (chainData.Count == 0)
      return Vector3.zero;
    var c = chainData[chainData.Count - 1];
    var last = c.start;
    // Walks every point of the last chain and keeps the final one; if the walk yields no points,
    // the chain's start is returned.
    ConveyorInstance.EnumerateChainPoints(c.start, c.shape, c.rotation, c.start, c.count, direction, pt =>
    {
      last = pt;
      return IntActionReturn.Normal;
    });
    return last;
  }

  public override NetworkBuildInfo Clone()
  {
    var toRet = new ConveyorBuildInfo();
    CopyInto(toRet);
    return toRet;
  }


  public void CopyInto(ConveyorBuildInfo result)
  {
    DataClone(result);
    result.quantity = quantity;
    result.direction = direction;
    result.directionFromNorth = directionFromNorth;
    result.curCount = curCount;
    result.isReversed = isReversed;
    result.chainData = new List<ChainData>(chainData);
    result.ownerID = ownerID;
    result.isBuilding = isBuilding;
    result.snapToGridVisual = snapToGridVisual;
    result.fromBackwards = fromBackwards;
    result.cutoffResultingFromLastRes = cutoffResultingFromLastRes;
    result.orphans = orphans;
    // AddRange appends to the result's own list, which its field initializer created, so the two
    // lists are not shared.
    result.resources.AddRange(resources);
    result.nextCost = nextCost;
  }

  public string GetSerializationJSON()
  {
    return Newtonsoft.Json.JsonConvert.SerializeObject(chainData);
  }

  public override int GetQuantityToBuild()
  {
    return Mathf.CeilToInt(quantity / MachineInstanceDefaultBuilder.BUILD_NUM_AT_ONCE);
  }

  public override string ToString()
  {
    return $"quantity: {quantity}, dir {direction}, dir from north {directionFromNorth}, curCount: {curCount}, res: {resources}, cutoff: {cutoffResultingFromLastRes}, orph: {orphans}, reverse: {isReversed}, chain: {GetSerializationJSON()}";
  }

  public ConveyorBuildInfo()
  {
    // Ensures chainData is never null on a new instance; CountChainPoints and GetLastPoint read it
    // without checks.
    chainData = new List<ChainData>();
  }
}
