/// <summary>
/// Resource stack in transit, its last transit mode and a progress value.
/// </summary>
public struct InTransitData
{
  public ResourceStack passengerResourceData;
  public TransitMode lastTransitMode;
  public float transitDone;

  public enum TransitMode
  {
    None
  }
}
