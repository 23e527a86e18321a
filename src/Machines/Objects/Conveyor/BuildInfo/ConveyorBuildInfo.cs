using System;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using Pumpkin.Extensions;
using MessagePack;

[System.Serializable]
public class ConveyorBuildInfo : MultiBuildInfo
{
  public bool isReversed;
  public List<ChainData> chainData;
  public string ownerID;
  public override BuilderInfo.BuilderType builderType => BuilderInfo.BuilderType.ConveyorBuilder;

  [Serializable]
  public struct ChainData
  {
    public int rotation;
    public ConveyorInstance.BeltShape shape;
    public Vector3Int start;
    public int count;
    public override string ToString()
    {
      return $"{{rotation: {rotation}, shape: {shape}, start: {start}, count: {count}}}";
    }
  }


  public override NetworkBuildInfo Clone()
  {
    var toRet = new ConveyorBuildInfo();
    CopyInto(toRet);
    return toRet;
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
    chainData = new List<ChainData>();
  }
}
