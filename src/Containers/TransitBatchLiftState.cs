/// <summary>
/// Lift state for a transit batch, with cable association as its only member.
/// </summary>
public enum TransitBatchLiftState {
    AssociatedWithCable
}
