/// <summary>
/// Machine list with instance and id arrays sized to the initial capacity, a stored maximum size,
/// and Capacity reporting the instance array length.
/// </summary>
public class SimpleMachineList<T, V> : MachineInstanceList<T, V> where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V>
{
  public int Capacity
  {
    get { return myInstances.Length; }
  }

  public SimpleMachineList(V def, int initialCapacity, int maxSize) : base(def, def.GetInstanceType())
  {
    myInstances = new T[initialCapacity];
    instanceIds = new uint[initialCapacity];
    _maxSize = maxSize;
  }
}
