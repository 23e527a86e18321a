/// <summary>
/// Choices for how many items a slot transfer moves.
/// </summary>
public enum SlotTransferMode
{
    None,
    Single,
    Half,
    All,
    AllTypeForInventory
}
