using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using RFLib.NymphECS.Input;
using RFLib.Utility;
using Cookie;
using NPMRFLib;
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

	public override int inventoryIndex { [MethodImpl( MethodImplOptions.NoInlining )] get => _inventoryIndex; }
	
	public override Vector2Int tableDimensions { [MethodImpl( MethodImplOptions.NoInlining )] get => ui.tableDimensions; }

	
	[MethodImpl( MethodImplOptions.NoInlining )] public override int GetNumActiveSlots() => ui.curNumSlots;
	[MethodImpl( MethodImplOptions.NoInlining )] public override int GetNumInvSlots() => ui.numSlots;
	[MethodImpl( MethodImplOptions.NoInlining )] public override int GetTargetNumSlots() => ui.targetNumSlots;

	[MethodImpl( MethodImplOptions.NoInlining )] public override RectTransform GetXfmForSlot( int index ) => ui.GetXfm( index );

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void SetInventory( ref Inventory inv, GenericMachineInstanceRef machineRef, int invIndexForMachine ) {
		curMachine = machineRef;

		ui.SetInventory( ref inv, machineRef.typeEnum, invIndexForMachine, myFilterFunc );
		ui.needsRefreshAfterNetworkOpData = true;
	}
	
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void SetAsEmpty( GenericMachineInstanceRef machineRef, int invIndexForMachine ) {
		curMachine = machineRef;
	
		ui.SetAsEmpty( machineRef.typeEnum, invIndexForMachine );
	}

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
	
	[MethodImpl( MethodImplOptions.NoInlining )] public int GetAdjustedIndex( int index ) => ui.GetAdjustedIndex( index );
	
	[MethodImpl( MethodImplOptions.NoInlining )] public string GetButtonText( string amount ) => ui.GetButtonText( amount );
	[MethodImpl( MethodImplOptions.NoInlining )] public string GetButtonText( int intAmt ) => ui.GetButtonText( intAmt );

	
	[MethodImpl( MethodImplOptions.NoInlining )] public void SortCommand() => ui.SortRequest();

	[MethodImpl( MethodImplOptions.NoInlining )]
	public override void Init( JoystickNavContainer container) {
		base.Init(container);
	}
	
	[MethodImpl( MethodImplOptions.NoInlining )]
	public override void RefreshWithDefaultSettings(bool hardRefresh = false) {
		ui.Refresh( hardRefresh );
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public static System.Action MakeClickBackdropFunction( System.Func<GenericMachineInstanceRef> machineRefAccessor, bool isLeftClick, bool isPlayerInventory = false ) {
		if ( isPlayerInventory ) 
			return () => HandleClickPlayerInventoryBackdrop( isLeftClick );
		else 
			return () => HandleClickMachineBackdrop( isLeftClick, machineRefAccessor() );
	}

	
	[MethodImpl( MethodImplOptions.NoInlining )]
	public static void HandleClickMachineBackdrop( bool isLeftClick, GenericMachineInstanceRef curMachine ) {
		if ( isLeftClick ) {
			_TransferHeldStack_ToFrom( Player.instance.full_UI, Player.instance.base_UI, curMachine );

			_RefreshUIsIfPlayerMouseOver( Player.instance.full_UI, Player.instance.base_UI );
		}
		else
		{
			if ( Player.instance.CurWorkbench == null ) {
				Player.instance.nav.SetInventoryContainer();
			}
			else {
				Player.instance.InstantiateCraftingSelection();
			}
		}
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public static void HandleClickPlayerInventoryBackdrop( bool isLeftClick ) {
		_TransferSelectedStack_FullToBase( Player.instance.full_UI, Player.instance.base_UI );

		if ( Player.instance.CurWorkbench == null ) {
			Player.instance.full_UI.Refresh();
		}
		else
			Player.instance.SetCraftingUI();
	}



	[MethodImpl( MethodImplOptions.NoInlining )]
	public void HandleClickSlot( int index, bool isLeftClick ) {
		InventoryGridUI_HandleClickSlot( isLeftClick, index, this, ui );
	}
}
