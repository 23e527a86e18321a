/// <summary>
/// Lazily created plain singleton returned by ref; computes a belt slot as resIndex modulo machine
/// capacity and a direction of -1 for belts built backwards, otherwise 1.
/// </summary>
public class ResourceManager
{
  public static ResourceManager _instance;

  public static ref ResourceManager GetInstance()
  {
    _instance ??= new ResourceManager();
    return ref _instance;
  }

  public void DetermineResourceDirection(ConveyorInstance[] belts, in int resIndex, int beltIndex, out int slot, out int direction)
  {
    slot = resIndex % ConveyorInstance.MACHINE_CAPACITY;
    direction = belts[beltIndex].buildBackwards ? -1 : 1;
  }
}
