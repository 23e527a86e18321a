/*
 * Finds the first machine list, or source definition, of type T and returns a ref to a shared
 * static slot that holds it.
 */
using System.Runtime.CompilerServices;

public static class GlobalMachineManager
{
  public static class Slot<T> where T : class
  {
    public static T value;
  }

  public static ref T GetRef<T>() where T : class
  {
    // Cleared first so a failed search yields a ref to null; the slot is shared per T, so a later
    // call changes what earlier refs see.
    Slot<T>.value = null;
    foreach (var list in MachineManager.instance.typeBasedLists)
    {
      if (list is T typedList)
      {
        Slot<T>.value = typedList;
        break;
      }
      if (list?.GetSourceDef() is T def)
      {
        Slot<T>.value = def;
        break;
      }
    }
    return ref Slot<T>.value;
  }

  public static ref T GetMachineFromRef<T>(MachineInstanceRef<T> machineRef) where T : struct, IMachineInstance<T>
  {
    return ref machineRef.Get();
  }
}
