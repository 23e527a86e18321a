/// <summary>
/// Transit batch movement states; their numeric values are set explicitly and are not contiguous.
/// </summary>
public enum TransitBatchMovementState {
    MovingToDepot = 0,
    TransprintingToDepot = 1,
    None = 3,
    TransprintingInDepot = 8
}
