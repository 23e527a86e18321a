/*
 * Static conveyor helpers that move resources into an assembler port's input inventory, refresh
 * inventory state after changes, and add or sort transport entries by belt position.
 */
using System.Collections.Generic;

namespace Pumpkin.Conveyors
{
  public static class ConveyorFuncs
  {
    public static void HandleToPort(AssemblerInstance portInst, AssemblerDefinition portDef, GenericMachineInstanceRef portRef, Inventory inputs)
    {
      // Refreshes only for ports taking belt inputs whose input inventory is not empty; nothing is
      // moved here.
      if (portInst.takeInputsFromBelts && !inputs.IsEmpty())
        MachineManager.instance.RefreshInventoryState(portRef);
    }

    public static bool HandleFromPort(GenericMachineInstanceRef portRef, int resId, Inventory portInputs, float offsetPos)
    {
      // Returns false without change when the given inventory cannot take resId; otherwise adds it
      // to the assembler's input inventory and refreshes.
      if (!portInputs.CanAddResources(resId))
        return false;
      portRef.GetTyped<AssemblerInstance>().GetInputInventory().AddResources(resId);
      MachineManager.instance.RefreshInventoryState(portRef);
      return true;
    }

    public static void QuickAdd(this List<ResTransportData> list, ResTransportData data, float pos)
    {
      // data arrives by value, so the caller's struct keeps its old pos.
      data.pos = pos;
      list.Add(data);
    }

    public static void QuickSort(this List<ResTransportData> list)
    {
      // List.Sort is unstable, so entries with equal pos may swap order.
      list.Sort((a, b) => a.pos.CompareTo(b.pos));
    }
  }
}
