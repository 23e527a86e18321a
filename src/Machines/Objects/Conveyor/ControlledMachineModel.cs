/// <summary>
/// Generic holder for a machine definition that counts how many times UpdateResources is called.
/// </summary>
public class ControlledMachineModel<T> where T : struct, IMachineInstance<T>
{
  public BuilderInfo definition;
  public int numUpdates;

  public ControlledMachineModel(BuilderInfo def)
  {
    definition = def;
  }

  public void UpdateResources()
  {
    numUpdates++;
  }
}
