/*
 * The base class for a machine menu whose machine is a struct instance reached through a
 * MachineInstanceRef. TryOpen filters a generic reference by machine type and forwards a match to
 * Open. Open stores the reference, publishes it as InventoryUIController.openMachine, then runs
 * Init, TransitionIn and OnOpen in that order. Close undoes this only while _isOpen is set: it
 * clears the flag and the shared openMachine, calls OnClose(false) through RunOnClose, then
 * transitions out. scopeInst passes on the ref returned by the reference's Get, so writes through
 * it reach that storage.
 */
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;

public abstract class MachineMenuWithInventoryUI<T> : UIMenu where T : struct, IMachineInstance<T>
{
	[SerializeField]
	public TextMeshProUGUI machineTypeText;

	[SerializeField]
	public TextMeshProUGUI machineNumberText;

	[SerializeField]
	public CanvasGroup panelGroup;

	public MachineInstanceRef<T> _inventoryRef;

	public bool _isOpen;

	public int controllingInventoryIndex = -1;

	public ECommand currentButtonPressed;

	public ECommand currentButtonRelease;

	public StorageUser ghostInventory;

	public ResourceMask _resMask = new ResourceMask();

	public InventoryInputController _inputController = new InventoryInputController();

	public InventoryToolsController _toolsController = new InventoryToolsController();

	public EventTracker eventTracker = new EventTracker();

	public PlayerInputState playerInputState;

	[SerializeField]
	public InteractionButtons interactionButtons = new InteractionButtons();

	[SerializeField]
	public Color caredSlotColor;

	public ref T scopeInst
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ref _inventoryRef.Get();
		}
	}

	/// <summary>
	/// The base always returns -1; a subclass may override it.
	/// </summary>
	public virtual int selectedIndex
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return -1;
		}
	}

	public abstract MachineTypeEnum GetMachineEnumType();

	/// <summary>
	/// Returns the enum member's name, so a member named X gives "X"; a value with no named member
	/// gives its digits.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public string Get(MachineTypeEnum machineType)
	{
		return machineType.ToString();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void Init()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void Open(in MachineInstanceRef<T> newMachine)
	{
		// The reference is stored before Init and the transitions, so overrides of Init,
		// TransitionIn and OnOpen see the new machine. Calling Open while a menu is already open
		// replaces the machine without running Close first.
		_inventoryRef = newMachine;
		_isOpen = true;
		InventoryUIController.openMachine = newMachine;
		Init();
		TransitionIn();
		OnOpen();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void TryOpen(GenericMachineInstanceRef machineRef)
	{
		// A reference of any other machine type is ignored, and Cast is never reached for it.
		if (machineRef.typeIndex == GetMachineEnumType())
		{
			Open(machineRef.Cast<T>());
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RunOnClose()
	{
		OnClose(false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateInteractionButtons()
	{
		// Transfer needs its enable flag plus any input state other than None; drop-off needs its
		// flag plus the player-inventory state. For example, enableTransfer true with state None
		// hides transfer.
		interactionButtons.showTransfer = interactionButtons.enableTransfer && playerInputState != PlayerInputState.None;
		interactionButtons.showDropOff = interactionButtons.enableDropOff && playerInputState == PlayerInputState.PlayerInventory;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshUpgradeRequirements()
	{
		// Skips the refresh when the reference no longer resolves to a valid instance.
		if (_inventoryRef.IsValid())
		{
			_inventoryRef.RefreshInventoryState();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ToggleCursor(CursorMode mode)
	{
		// ENABLE_CURSOR shows and frees the cursor; any other value hides it and locks it.
		Cursor.visible = mode == CursorMode.ENABLE_CURSOR;
		Cursor.lockState = mode == CursorMode.ENABLE_CURSOR ? CursorLockMode.None : CursorLockMode.Locked;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void Close()
	{
		// This guard makes a second Close do nothing, so OnClose and the out-transition run once
		// per open.
		if (!_isOpen)
		{
			return;
		}
		_isOpen = false;
		// Resets the shared open-machine reference to its default value before the close callbacks
		// run.
		InventoryUIController.openMachine = default;
		RunOnClose();
		TransitionOut(true);
	}
}
