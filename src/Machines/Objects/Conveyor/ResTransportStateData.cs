/// <summary>
/// Transit progress, a backing assembler reference, a resource stack and passengers in transit.
/// </summary>
public struct ResTransportStateData
{
  public float transitDone;
  public MachineInstanceRef<AssemblerInstance> backingMachineRef;
  public ResourceStack DoubleRestockable;
  public InTransitData[] inTransitPassengers;
  public bool HasInTransitPassengers;
}
