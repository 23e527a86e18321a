/*
 * Runs a chest menu that shows the player's inventory next to the chest's storage inventory, and
 * puts the chest's output inventory in the player's base grid. Init sets up both InventoryUIs and
 * hands them to the inventory and crafting screen. Open points the storage grid at the chest, sets
 * the transfer targets and the backdrop click handlers, and then Set loads the chest's main
 * inventory into storage and its output into the base grid. Each frame, ProcessInput redraws
 * storage when it is flagged, switches focus between the player and storage grids on vertical
 * input, steps the selection on horizontal input and forwards a click to the focused grid. Focus
 * lives in each grid's _isActive flag, and the paths that move focus set one grid's flag and clear
 * the other's.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;

public class InventoryNavigator : MachineMenuWithInventoryUI<ChestInstance>
{
	public InventoryUI playerInventoryUI;
	public InventoryUI otherInventoryUI;
	
	[SerializeField] MouseInteraction playerBackdrop;
	[SerializeField] MouseInteraction storageBackdrop;
	[SerializeField] Button playerSortButton;

	
	[Space(10)]
	[SerializeField] InventoryAndCraftingUI pauseMenuUI;
	
	[Header( "UI Refs")]
	[SerializeField] TMPro.TextMeshProUGUI selectedInfoText;
	
	[SerializeField] CanvasGroup resSelectedCG;
	[SerializeField] CanvasGroup emptySelectionCG;

	[Space(10)]
	[SerializeField] List<GameObject> turnOffWhenJustPlayerInventory;
	
	[Space(10)]
	[SerializeField] CanvasGroup hotkeyAssignGroup;
	[SerializeField] CanvasGroup moveAssignGroup;
	[SerializeField] CanvasGroup exitMenuGroup;
	[SerializeField] CanvasGroup cancelGroup;


	[Header("Button Prompts")]
	[SerializeField] ControllerInventoryButtonPrompts controllerButtonPrompts;
	[SerializeField] MKBInventoryButtonPrompts mkbButtonPrompts;
	
	[Space(10)]
	[SerializeField] ButtonPromptUI sortInventoryBP;
	[SerializeField] ButtonPromptUI sortChestBP;
	
	[Space(10)]
	[SerializeField] ButtonPromptUI grabDropStackBP;
	[SerializeField] ButtonPromptUI grabDrop1BP;

	/// <summary>
	/// Inventory indices used as transfer targets: -1 is the player, 0 is the chest's output, and
	/// NONE is -2.
	/// </summary>
	public enum StorageInventoryIndices {
		NONE = -2,
		Player = -1,
		Output,
	}

	/// <summary>
	/// Reads from whichever grid has focus, which is the storage grid whenever the player grid is
	/// inactive.
	/// </summary>
	public ResourceStack selectedStack { [MethodImpl( MethodImplOptions.NoInlining )] get => playerInventoryUI.gridComponent.isActive ? playerInventoryUI.selectedStack : otherInventoryUI.selectedStack; }

	[MethodImpl( MethodImplOptions.NoInlining )] public override MachineTypeEnum GetMachineEnumType() => MachineTypeEnum.Chest;

	/// <summary>
	/// When the player grid has focus, a plain player inventory (machine type NONE) gets a left
	/// click on its selected slot, and a machine inventory takes the machine backdrop path.
	/// Otherwise the storage grid's selected slot is clicked. Afterwards the player grid that Init
	/// shared with the inventory and crafting screen is redrawn.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void ProcessButtonPresses() {
		
		if ( playerInventoryUI.gridComponent.isActive ) {
			if ( _inventoryRef.typeIndex == MachineTypeEnum.NONE )
				playerInventoryUI.gridComponent.HandleClickSlot( playerInventoryUI.selectionIndex, true );
			else
				InventoryGridUI.HandleClickMachineBackdrop( true, _inventoryRef );
		} else {
			otherInventoryUI.gridComponent.HandleClickSlot( otherInventoryUI.selectionIndex, true );
		}

		pauseMenuUI.playerInvUI.Refresh();
	}

	/// <summary>
	/// Both grids are set up without a nav container and given the standard slot count. Only the
	/// player grid gets its filter here; the storage grid's filter is assigned on each Open.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public override void Init() {
		playerInventoryUI.Init( null );
		playerInventoryUI.EnsureSlots( InventoryConstants.NUM_INV_SLOTS );
		playerInventoryUI.gridComponent.myFilterFunc = playerInventoryUI.NoFilter;
		
		otherInventoryUI.Init( null );
		otherInventoryUI.EnsureSlots( InventoryConstants.NUM_INV_SLOTS );
		
		// The inventory and crafting screen reuses these two grids.
		pauseMenuUI.playerInvUI = playerInventoryUI;
		pauseMenuUI.storageInvUI = otherInventoryUI;
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public override void Open( in MachineInstanceRef<ChestInstance> machineRef ) {
		Player player = Player.instance;
		
		playerInventoryUI.OnOpen();

		// On each open, storage slots are re-ensured without the cached size, and transfers out of
		// storage target the player (-1).
		otherInventoryUI.useCachedInventorySize = false;
		otherInventoryUI.EnsureSlots( InventoryConstants.NUM_INV_SLOTS );
		otherInventoryUI.gridComponent.myFilterFunc = playerInventoryUI.NoFilter;
		otherInventoryUI.gridComponent.transferTargetInventory = (int)StorageInventoryIndices.Player;
		
		// Storage becomes the left neighbor of the player's full grid only if storage has focus at
		// this moment.
		player.full_UI.leftNavUI = otherInventoryUI.gridComponent.isActive ? otherInventoryUI.gridComponent : null;
		
		
		// Transfers from the player's base grid target the chest's output inventory (index 0).
		Player.instance.base_UI.transferTargetInventory = (int)StorageInventoryIndices.Output;
		// Wrapped once and captured by the accessor lambda. The player backdrop's handler does not
		// call the accessor; the storage backdrop's handler calls it on each click.
		GenericMachineInstanceRef backdropMachineRef = new GenericMachineInstanceRef( machineRef );
		playerBackdrop.mouseLeftClickCallback = InventoryGridUI.MakeClickBackdropFunction( () => backdropMachineRef, isLeftClick: true, isPlayerInventory: true );
		storageBackdrop.mouseLeftClickCallback = InventoryGridUI.MakeClickBackdropFunction( () => backdropMachineRef, isLeftClick: true, isPlayerInventory: false );
		otherInventoryUI.gridComponent.ResetToTop();

		base.Open( machineRef );
		Set();
	}

	/// <summary>
	/// Scrolls storage back to the top and reloads both inventories through Set.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void Refresh( bool hardRefresh = false ) {
		otherInventoryUI.gridComponent.ResetToTop();
		Set();
	}

	/// <summary>
	/// Loads the chest's main inventory into storage as the machine's inventory 0 and its output
	/// into the player's base grid under Output (also 0), redrawing each grid. It then reapplies
	/// the storage grid's current selection with highlight.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void Set() {
		ChestInstance curChest = scopeInst;

		otherInventoryUI.gridComponent.ResetToTop();
		otherInventoryUI.gridComponent.SetInventory( ref curChest.MainInventoryRef(), _inventoryRef, 0 );
		otherInventoryUI.gridComponent.RefreshWithDefaultSettings();
		
		Inventory output = curChest.OutputInventoryRef();
		Player.instance.base_UI.ResetToTop();
		Player.instance.base_UI.ui.SetInventory( in output, _inventoryRef, (int)StorageInventoryIndices.Output );
		Player.instance.base_UI.RefreshWithDefaultSettings();
		otherInventoryUI.gridComponent.Set( otherInventoryUI.selectionIndex, true );
	}



	/// <summary>
	/// Does nothing while the menu is closed.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public override void ProcessInput() {
		if ( !isOpen )
			return;

		// When the storage InventoryUI is flagged (SetInventory sets the flag), it is redrawn
		// before any input is handled.
		if ( otherInventoryUI.needsRefreshAfterNetworkOpData )
			otherInventoryUI.Refresh();

		// When both the player grid and the base grid are active, the base grid gains focus and
		// storage loses it, which also hides the info text.
		if ( playerInventoryUI.gridComponent.isActive && Player.instance.base_UI.isActive ) {
			Player.instance.base_UI.ui.onGainedFocus();
			otherInventoryUI.gridComponent._isActive = false;
			selectedInfoText.gameObject.SetActive( false );
		}
		
		// The vertical axis is rounded to an integer, and any nonzero value toggles focus between
		// storage and the player grid.
		int vertNav = Mathf.RoundToInt( InputHandler.instance.UIPrimaryAxes.y );
		if ( vertNav != 0 ) {
			if ( otherInventoryUI.gridComponent.isActive ) {
				// From storage, focus moves to the player grid only while the base grid is active;
				// otherwise storage just regains focus.
				if ( Player.instance.base_UI.isActive ) {
					pauseMenuUI.inventoryHasFocus = true;

					otherInventoryUI.gridComponent._isActive = false;
					otherInventoryUI.onLostFocus();
					Player.instance.base_UI.ui.onLostFocus();
					pauseMenuUI.playerInvUI.gridComponent._isActive = true;
					pauseMenuUI.playerInvUI.onGainedFocus();
					selectedInfoText.gameObject.SetActive( true );
				} else {
					otherInventoryUI.onGainedFocus();
				}
			} else {
				// From the player grid, focus moves to storage.
				otherInventoryUI.gridComponent._isActive = true;
				playerInventoryUI.gridComponent._isActive = false;
				otherInventoryUI.onGainedFocus();
				playerInventoryUI.onLostFocus();
				selectedInfoText.gameObject.SetActive( false );
			}
		}
		
		// A controllable storage grid with focus reapplies its selection highlight every frame.
		if ( otherInventoryUI.gridComponent.isActive && otherInventoryUI.controllable ) {
			int index = otherInventoryUI.gridComponent.selectionIndex;
			otherInventoryUI.Set( index, true );
		}
		
		
		ProcessJoystick();
		ProcessButtonPresses();
	}

	/// <summary>
	/// Horizontal input steps the focused grid's selection by one slot, clamped to the slot range.
	/// At slot 0 a left step stays at 0, and with no slots the upper bound is also 0.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void ProcessJoystick() {
		int horizNav = Mathf.RoundToInt( InputHandler.instance.UIPrimaryAxes.x );
		if ( horizNav == 0 )
			return;

		InventoryUI activeUI = playerInventoryUI.gridComponent.isActive ? playerInventoryUI : otherInventoryUI;
		activeUI.selectionIndex = Mathf.Clamp( activeUI.selectionIndex + horizNav, 0, Mathf.Max( activeUI.slots.Count - 1, 0 ) );
		activeUI.Set( activeUI.selectionIndex, true );
		UpdateSelectedText();
	}

	/// <summary>
	/// Redraws the player grid, the player's base grid and the storage grid without calling Set.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public override void SoftRefresh() {
		playerInventoryUI.Refresh();
		Player.instance.base_UI.Refresh();

		otherInventoryUI.Refresh();
	}
	
	/// <summary>
	/// After the base close, the player grid closes and storage loses focus.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public override void OnClose( bool closeCarouselUI = true ) {
		base.OnClose( closeCarouselUI );
		
		playerInventoryUI.Close();
		otherInventoryUI.gridComponent._isActive = false;
		otherInventoryUI.onLostFocus();
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public override void OnOpen() {
		base.OnOpen();
		
		// The grab and drop prompts appear only on the game screen.
		grabDropStackBP.gameObject.SetActive( FlowManager.instance.currentScreen == FlowManager.ScreenType.Game );
		grabDrop1BP.gameObject.SetActive( FlowManager.instance.currentScreen == FlowManager.ScreenType.Game );
		
		playerInventoryUI.gridComponent.RefreshWithDefaultSettings();

		// The screen-dependent objects are switched only for the local player: the extra panels
		// and the sort button show on the game screen, and the player backdrop shows off it.
		if ( Player.instance.networkedPlayer.isLocalPlayer ) {
			for ( int i = turnOffWhenJustPlayerInventory.Count-1, iMin = 0; i >= iMin; i-- ) {
				turnOffWhenJustPlayerInventory[i].gameObject.SetActive( FlowManager.instance.currentScreen == FlowManager.ScreenType.Game );
			}
			playerBackdrop.gameObject.SetActive( FlowManager.instance.currentScreen != FlowManager.ScreenType.Game );
			playerSortButton.gameObject.SetActive( FlowManager.instance.currentScreen == FlowManager.ScreenType.Game );
		}

		// On the game screen the player grid gains focus at the hotbar's slot, and the nav links
		// are set to base grid → player grid and full grid → storage.
		if ( FlowManager.instance.currentScreen == FlowManager.ScreenType.Game ) {
			playerInventoryUI.gridComponent._isActive = true;
			otherInventoryUI.gridComponent._isActive = false;
			playerInventoryUI.Set( WorldInteractionController.hotbarIndex );
			playerInventoryUI.onGainedFocus();
			otherInventoryUI.onLostFocus();

			Player.instance.base_UI.leftNavUI = playerInventoryUI.gridComponent;
			Player.instance.full_UI.leftNavUI = otherInventoryUI.gridComponent;
		}
	}
	
	/// <summary>
	/// Reads the focused grid's stack. A null info or a unique id of 0 counts as empty and shows
	/// the empty-selection group instead of the info text.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void UpdateSelectedText() {

		ResourceInfo selectedRes;
		if ( playerInventoryUI.gridComponent.isActive ) {
			selectedRes = playerInventoryUI.selectedStack.info;
		} else
			selectedRes = otherInventoryUI.selectedStack.info;

		if ( selectedRes == null || selectedRes.uniqueId == 0 ) {
			resSelectedCG.alpha = 0;
			emptySelectionCG.alpha = 1;
		}
		else {
			resSelectedCG.alpha = 1;
			emptySelectionCG.alpha = 0;
			
			// Rich text with the name in bold, the craft tier in grey, and the description in grey
			// italics.
			selectedInfoText.text = $"<b>{selectedRes.name}</b> <color=#bbb>({selectedRes.craftTierRequired})</color>\n<color=#bbb><i>{selectedRes.description}</i></color>\n<color=yellow>N/A</color>";
		}	
	}

	/// <summary>The chest menu's view that the game scene held: the player's and the chest's inventories, backdrops, texts, groups and prompts; the inventory and crafting screen it shares its inventories with.</summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public static InventoryNavigator CreateView( Transform parent, InventoryAndCraftingUI pauseMenuUI ) {
		var menu = CreateMenuView<InventoryNavigator>(parent);
		// Creates a component with the given name under the menu's transform.
		T Part<T>( string name ) where T : Component => CreatePart<T>( name, menu.transform );
		menu.pauseMenuUI = pauseMenuUI;
		// Both grids come from the same creation call and differ only in name.
		menu.playerInventoryUI = InventoryUI.CreateView( menu.transform, "Player", 0 );
		menu.otherInventoryUI = InventoryUI.CreateView( menu.transform, "Storage", 0 );
		menu.playerBackdrop = Part<MouseInteraction>( "PlayerBackdrop" );
		menu.storageBackdrop = Part<MouseInteraction>( "StorageBackdrop" );
		menu.playerSortButton = Part<Button>( "PlayerSort" );
		menu.selectedInfoText = Part<TMPro.TextMeshProUGUI>( "SelectedInfo" );
		menu.resSelectedCG = Part<CanvasGroup>( "ResSelected" );
		menu.emptySelectionCG = Part<CanvasGroup>( "EmptySelection" );
		// Starts empty, so OnOpen's loop over it changes nothing until entries are added.
		menu.turnOffWhenJustPlayerInventory = new List<GameObject>();
		menu.controllerButtonPrompts = Part<ControllerInventoryButtonPrompts>( "ControllerButtonPrompts" );
		menu.mkbButtonPrompts = Part<MKBInventoryButtonPrompts>( "MKBButtonPrompts" );
		menu.grabDropStackBP = Part<ButtonPromptUI>( "GrabDropStack" );
		menu.grabDrop1BP = Part<ButtonPromptUI>( "GrabDrop1" );
		return menu;
	}
}
