/// <summary>
/// The inventory panel that input targets, with None as the zero default.
/// </summary>
public enum PlayerInputState
{
	None,
	PlayerInventory,
	MachineInventory
}
