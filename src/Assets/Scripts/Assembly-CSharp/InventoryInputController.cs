/*
 * Tracks whether input targets the player's inventory panel or the machine's, then routes stack
 * clicks and storage focus to that panel. Update resets the state to None. PollInputState records
 * both panels and picks the one that is selected. HandleStackButton and ProcessInput then act on
 * the result. If neither panel is selected, the state from the previous poll stays, so Update must
 * run first to fall back to None.
 */
using System.Runtime.CompilerServices;

public class InventoryInputController
{
	public GenericMachineInstanceRef machineRef;

	public PlayerInputState state;

	public InventoryUI playerUI;

	public InventoryUI machineUI;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void InitNative<T>(in MachineInstanceRef<T> machine) where T : struct, IMachineInstance<T>
	{
		machineRef = machine.AsGeneric();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Update()
	{
		state = PlayerInputState.None;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public PlayerInputState PollInputState(InventoryUI playerInventoryUI, InventoryUI machineInventoryUI)
	{
		playerUI = playerInventoryUI;
		machineUI = machineInventoryUI;
		// The player panel is checked first, so it wins when both panels report selected.
		if (playerInventoryUI.isSelected)
		{
			state = PlayerInputState.PlayerInventory;
		}
		else if (machineInventoryUI.isSelected)
		{
			state = PlayerInputState.MachineInventory;
		}
		return state;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleStackButton(bool isAlt)
	{
		// The alternate button moves half a stack, the normal button the whole stack.
		SlotTransferMode mode = isAlt ? SlotTransferMode.Half : SlotTransferMode.All;
		if (state == PlayerInputState.PlayerInventory)
		{
			InventoryUIController.OnClick(playerUI.GetIndex(playerUI.selectedCoords), mode);
		}
		else if (state == PlayerInputState.MachineInventory && machineRef.IsValid())
		{
			// Machine clicks also need a valid machine reference, set through InitNative; without
			// one, nothing happens.
			InventoryUIController.OnClick(machineRef, machineUI.invIndex, machineUI.GetIndex(machineUI.selectedCoords), mode);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ProcessInput()
	{
		if (state == PlayerInputState.PlayerInventory && playerUI.storage != null)
		{
			StorageUser.LastActiveStorageUser = playerUI.storage;
		}
		else if (state == PlayerInputState.MachineInventory && machineUI.storage != null)
		{
			StorageUser.LastActiveStorageUser = machineUI.storage;
		}
	}
}
