/*
 * Grid adapter over an InventoryUI: it takes the base grid's dimensions, slot counts and
 * transforms from that InventoryUI and turns slot and backdrop clicks into InventoryUIController
 * calls. A slot click picks an all or half transfer from the mouse button and remembers the
 * clicked index. It sends the click to the machine's inventory when a machine is set, otherwise as
 * a plain click, and then refreshes this grid and every InventoryGridUI in the same UIMenu.
 * Backdrop clicks reuse the player full grid's last clicked index to move that stack and then
 * reset it to -1, so a second backdrop click without a new slot click moves nothing. Per-slot
 * callbacks follow an index-plus-100 key: HandleClickSlot looks up index+100, and SelectSlot
 * subtracts 100.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using Debug = UnityEngine.Debug;

public partial class InventoryGridUI : BaseResourceGridUI
{
	public InventoryUI ui;
	public InventoryResourceSlotUI slotPrefab;

	[SerializeField] int _inventoryIndex;
	
	public HashSet<int> lockedSlots;

	[SerializeField] public int transferTargetInventory;

	public int selectionIndex = -1;

	public bool controllable;

	/// <summary>
	/// Copies the slot list into a new array on every read.
	/// </summary>
	public InventoryResourceSlotUI[] inventory { [MethodImpl( MethodImplOptions.NoInlining )] get => ui.slots.ToArray(); }

	public override int inventoryIndex { [MethodImpl( MethodImplOptions.NoInlining )] get => ui.invIndex; }
	
	public override Vector2Int tableDimensions { [MethodImpl( MethodImplOptions.NoInlining )] get => ui.tableDimensions; }

	
	/// <summary>
	/// Active slots come from the InventoryUI's inventorySlots list, while the inventory slot count
	/// covers all slots.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )] public override int GetNumActiveSlots() => ui.inventorySlots.Count;
	[MethodImpl( MethodImplOptions.NoInlining )] public override int GetNumInvSlots() => ui.slots.Count;
	[MethodImpl( MethodImplOptions.NoInlining )] public override int GetTargetNumSlots() => ui.targetSlotCount;

	[MethodImpl( MethodImplOptions.NoInlining )] public override RectTransform GetXfmForSlot( int index ) => ui.GetSlot( index ).rect;

	/// <summary>
	/// Also flags the InventoryUI for refresh, which InventoryNavigator.ProcessInput checks each
	/// frame.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void SetInventory( ref Inventory inv, GenericMachineInstanceRef machineRef, int invIndexForMachine ) {
		curMachine = machineRef;

		ui.SetInventory( inv, machineRef, invIndexForMachine );
		ui.needsRefreshAfterNetworkOpData = true;
	}
	
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void SetAsEmpty( GenericMachineInstanceRef machineRef, int invIndexForMachine ) {
		curMachine = machineRef;
	
		ui.SetAsEmpty( machineRef, invIndexForMachine );
	}

	/// <summary>
	/// Selection is drawn only while the backdrop has focus; otherwise the call changes nothing.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public override void Set( int selectedIndex, bool highlight = false ) {

		if ( ui.backdropIsFocused ) {
			
			Vector2Int tempCoords = GetCoords( selectedIndex );
			Set( tempCoords, highlight );
		}
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void MouseOverCallback( int slotIndex, bool isEntering ) {
		ui.MouseOverCallback( slotIndex, isEntering );
	}
	
	[MethodImpl( MethodImplOptions.NoInlining )] public InventoryResourceSlotUI GetSlot( int index ) => ui.GetSlot( index );

	[MethodImpl( MethodImplOptions.NoInlining )] public override InventoryUI GetInventoryUI() => ui;

	/// <summary>
	/// Resets the slot's stored data and count text directly, without Set, so its icons and masks
	/// keep their current look.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void ClearSlot( int index ) {
		InventoryResourceSlotUI slot = ui.GetSlot( index );
		if ( slot == null )
			return;
		slot.count = "";
		slot._resourceType = SaveState.GetResInfoFromId( 0 );
		slot._curResourceId = 0;
		slot._resourceQuantity = 0;
	}

	/// <summary>
	/// Does nothing without a pseudo grid, and skips indices outside that grid's active slots.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void ResetPseudoElementsIfPossible( List<int> indices ) {
		if ( pseudo == null )
			return;
		for ( int i = 0; i < indices.Count; i++ ) {
			int index = indices[i];
			if ( index >= 0 && index < pseudo.GetNumActiveSlots() )
				pseudo.PositionSlotObjectAtIndex( pseudo.GetXfmForSlot( index ), index );
		}
	}
	
	[MethodImpl( MethodImplOptions.NoInlining )] public int GetAdjustedIndex( int index ) => ui.GetAdjustedIndex( index );
	
	[MethodImpl( MethodImplOptions.NoInlining )] public string GetButtonText( string amount ) => ui.GetButtonText( amount );
	[MethodImpl( MethodImplOptions.NoInlining )] public string GetButtonText( int intAmt ) => ui.GetButtonText( intAmt );

	
	[MethodImpl( MethodImplOptions.NoInlining )] public void SortCommand() => ui.SortIndicesWithFilter();

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void onLostFocus() {
		ui.backdropIsFocused = false;
		ui.onLostFocus();
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public override void Init( JoystickNavContainer container) {
		base.Init(container);
	}
	
	[MethodImpl( MethodImplOptions.NoInlining )]
	public override void RefreshWithDefaultSettings(bool hardRefresh = false) {
		ui.Refresh( hardRefresh );
	}

	/// <summary>
	/// The player-inventory handler never calls the accessor; the machine handler calls it at click
	/// time.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public static System.Action MakeClickBackdropFunction( System.Func<GenericMachineInstanceRef> machineRefAccessor, bool isLeftClick, bool isPlayerInventory = false ) {
		if ( isPlayerInventory ) 
			return () => HandleClickPlayerInventoryBackdrop( isLeftClick );
		else 
			return () => HandleClickMachineBackdrop( isLeftClick, machineRefAccessor() );
	}

	
	/// <summary>
	/// A left click moves the full grid's last clicked stack into the machine and redraws whichever
	/// grids have a recorded hover. A right click opens a recipe picker if one exists, otherwise it
	/// selects slot 0 of the full grid.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public static void HandleClickMachineBackdrop( bool isLeftClick, GenericMachineInstanceRef curMachine ) {
		if ( isLeftClick ) {
			_TransferHeldStack_ToFrom( Player.instance.full_UI, Player.instance.base_UI, curMachine );

			_RefreshUIsIfPlayerMouseOver( Player.instance.full_UI, Player.instance.base_UI );
		}
		else
		{
			if ( FindObjectOfType<RecipePickerUI>() == null ) {
				Player.instance.full_UI.Set( 0 );
			}
			else {
				FindObjectOfType<RecipePickerUI>().Open();
			}
		}
	}

	/// <summary>
	/// Moves the full grid's last clicked stack, then redraws the full grid, or opens the recipe
	/// picker instead when one exists.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public static void HandleClickPlayerInventoryBackdrop( bool isLeftClick ) {
		_TransferSelectedStack_FullToBase( Player.instance.full_UI, Player.instance.base_UI );

		if ( FindObjectOfType<RecipePickerUI>() == null ) {
			Player.instance.full_UI.RefreshWithDefaultSettings();
		}
		else
			FindObjectOfType<RecipePickerUI>().Open();
	}



	/// <summary>
	/// The slot's registered callback runs after the transfer and refresh; slot 5 looks up key 105.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void HandleClickSlot( int index, bool isLeftClick ) {
		InventoryGridUI_HandleClickSlot( isLeftClick, index, this, ui );
		if ( ( isLeftClick ? leftClickCallbacks : rightClickCallbacks ).TryGetValue( index + 100, out System.Action callback ) )
			callback?.Invoke();
	}

	public int lastHoverIndex = -1;
	public int lastClickedIndex = -1;

	/// <summary>
	/// Visits every slot, so the previous selection is cleared in the same pass.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void Set( Vector2Int coords, bool highlight = false ) {
		int index = GetIndex( coords );
		for ( int i = 0; i < ui.slots.Count; i++ ) {
			ui.slots[i].SetSelected( i == index, highlight );
		}
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public static void InventoryGridUI_HandleClickSlot( bool isLeftClick, int index, InventoryGridUI grid, InventoryUI ui ) {
		// A left click transfers the whole stack, a right click half of it.
		SlotTransferMode mode = isLeftClick ? SlotTransferMode.All : SlotTransferMode.Half;
		grid.lastClickedIndex = index;
		if ( grid.curMachine.IsValid() )
			InventoryUIController.OnClick( grid.curMachine, grid.inventoryIndex, index, mode );
		else
			InventoryUIController.OnClick( index, mode );
		ui.Refresh();
		// Every InventoryGridUI under the parent UIMenu, inactive ones included, is refreshed so
		// both sides of a transfer show the result.
		if ( grid.GetComponentInParent<UIMenu>() is UIMenu menu ) {
			foreach ( InventoryGridUI menuGrid in menu.GetComponentsInChildren<InventoryGridUI>( true ) ) {
				menuGrid.ui.Refresh();
			}
		}
	}

	/// <summary>
	/// Needs a player grid with a remembered click and a valid machine. The controller's open
	/// machine and inventory index are set before OnClick so the click resolves against that
	/// machine, and with no other grid the index is 0. The remembered index is then reset to -1.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public static void _TransferHeldStack_ToFrom( InventoryGridUI playerUI, InventoryGridUI otherUI, GenericMachineInstanceRef machine ) {
		if ( playerUI == null || playerUI.lastClickedIndex < 0 || !machine.IsValid() )
			return;
		InventoryUIController.openMachine = machine;
		InventoryUIController.openInventoryIndex = otherUI != null ? otherUI.inventoryIndex : 0;
		InventoryUIController.OnClick( playerUI.lastClickedIndex, SlotTransferMode.All );
		playerUI.lastClickedIndex = -1;
	}

	/// <summary>
	/// Without a remembered click nothing moves, and the other grid is redrawn only after a
	/// transfer.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public static void _TransferSelectedStack_FullToBase( InventoryGridUI playerUI, InventoryGridUI otherUI ) {
		if ( playerUI == null || playerUI.lastClickedIndex < 0 )
			return;
		InventoryUIController.OnClick( playerUI.lastClickedIndex, SlotTransferMode.All );
		playerUI.lastClickedIndex = -1;
		if ( otherUI != null )
			otherUI.RefreshWithDefaultSettings();
	}

	/// <summary>
	/// A grid is redrawn only if it has recorded a hover index of 0 or more.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public static void _RefreshUIsIfPlayerMouseOver( InventoryGridUI playerUI, InventoryGridUI otherUI ) {
		if ( playerUI != null && playerUI.lastHoverIndex >= 0 )
			playerUI.RefreshWithDefaultSettings();
		if ( otherUI != null && otherUI.lastHoverIndex >= 0 )
			otherUI.RefreshWithDefaultSettings();
	}

	public Dictionary<int, System.Action> leftClickCallbacks = new Dictionary<int, System.Action>();
	public Dictionary<int, System.Action> rightClickCallbacks = new Dictionary<int, System.Action>();

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void SetSlotCallback( int index, System.Action leftClick, System.Action rightClick ) {
		leftClickCallbacks[index] = leftClick;
		rightClickCallbacks[index] = rightClick;
	}

	/// <summary>
	/// Takes a callback key: key 105 selects slot 5 and records 5 as the last clicked index.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void SelectSlot( int index ) {
		lastClickedIndex = index - 100;
		Set( GetCoords( index - 100 ) );
	}

	/// <summary>
	/// Skips missing slots and slots already in the list, so each slot appears there once.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void AddToActiveSlots( int index ) {
		InventoryResourceSlotUI slot = ui.GetSlot( index );
		if ( slot != null && !ui.activeSlots.Contains( slot ) )
			ui.activeSlots.Add( slot );
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void ClearActiveSlots() {
		ui.activeSlots.Clear();
	}

	/// <summary>
	/// Shows the slots listed in inventorySlots and deactivates all others.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void UpdateActiveTab() {
		List<InventoryResourceSlotUI> shown = ui.inventorySlots;
		for ( int i = 0; i < ui.slots.Count; i++ ) {
			ui.slots[i].SetShow( shown.Contains( ui.slots[i] ) );
		}
	}

	/// <summary>
	/// Returns false for an empty inventory or an index outside its slots. Otherwise it looks up
	/// the stack's resource in the player's equipment and requires that equipment to be equipped to
	/// the toolbar.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public bool IsEquipped( int index ) {
		ref Inventory inv = ref ui.inventory;
		if ( inv.isEmpty || index < 0 || index >= inv.numSlots )
			return false;
		Equipment equipment = Player.instance.equipment.GetEquipment( SaveState.GetResInfoFromId( inv.myStacks[index].id ) );
		return equipment != null && equipment.equippedToToolbar;
	}
}
