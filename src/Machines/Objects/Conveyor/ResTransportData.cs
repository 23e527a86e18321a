/*
 * Serializable record of one resource moving on a conveyor: id, amount, position, restock
 * counters, and non-serialized visual and passenger references.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct ResTransportData
{
  public int resId;
  public int amount;
  public float pos;
  public bool IsMachine;
  public int restockable;
  public float metalValue;
  public ResourceStack backingRes;
  public int resourceMesh;
  public int newAmount;
  public int visibleResource;
  public int travelingDir;
  /// <summary>
  /// NonSerialized, so these references are not saved and come back null after deserializing.
  /// </summary>
  [NonSerialized] public ControlledMachineModel<ConveyorInstance> visibleResources;
  [NonSerialized] public List<ResTransportStateData> passengers;

  public void AddRestockable(int addedRestockable, float addedMetalValue)
  {
    restockable += addedRestockable;
    metalValue += addedMetalValue;
  }

  public void AddPassenger(ResTransportStateData passenger)
  {
    // The list is created on first add; because the struct copies by value, a first add through a
    // copy leaves the original without the list.
    passengers ??= new List<ResTransportStateData>();
    passengers.Add(passenger);
  }
}
