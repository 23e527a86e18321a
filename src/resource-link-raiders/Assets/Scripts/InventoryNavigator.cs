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

	public enum StorageInventoryIndices {
		NONE = -2,
		Player = -1,
		Output,
	}

	public ResourceStack selectedStack { [MethodImpl( MethodImplOptions.NoInlining )] get => playerInventoryUI.grid.isActive ? playerInventoryUI.selectedStack : otherInventoryUI.selectedStack; }

	[MethodImpl( MethodImplOptions.NoInlining )] public override MachineTypeEnum GetMachineEnumType() => MachineTypeEnum.Storage;

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void ProcessButtonPresses() {
		
		if ( playerInventoryUI.grid.isActive ) {
			if ( curMachine.typeEnum == MachineTypeEnum.None )
				playerInventoryUI.grid.HandleClickSlot( playerInventoryUI.index, true );
			else
				InventoryGridUI.HandleClickMachineBackdrop( true, curMachine );
		} else {
			otherInventoryUI.grid.HandleClickSlot( otherInventoryUI.index, true );
		}

		pauseMenuUI.playerInvUI.Refresh();
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public override void Init() {
		playerInventoryUI.Init( null );
		playerInventoryUI.targetNumSlots = InventoryConstants.NUM_INV_SLOTS;
		playerInventoryUI.grid.myFilterFunc = Player.instance.IsResTypeInSpawnInfo;
		
		otherInventoryUI.Init( null );
		otherInventoryUI.targetNumSlots = InventoryConstants.NUM_INV_SLOTS;
		
		pauseMenuUI.playerInvUI = playerInventoryUI;
		pauseMenuUI.storageInvUI = otherInventoryUI;
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public override void Open( in MachineInstanceRef<ChestInstance> machineRef ) {
		ChestInstance curChest = curMachine.instance as ChestInstance;

		TriggerCutscene( Cutscene.CutsceneType.OpenChest );
		TransformRef.OnSetParent += _NotifyNetworkWhenSendingChestToPlayerSpaceRoot;

		Player player = Player.instance;
		
		playerInventoryUI.Open();

		otherInventoryUI.useCachedInventorySize = false;
		otherInventoryUI.targetNumSlots = InventoryConstants.NUM_INV_SLOTS;
		otherInventoryUI.grid.myFilterFunc = Player.instance.IsResTypeInSpawnInfo;
		otherInventoryUI.grid.depositedResources = curChest.allOpenedResources;
		otherInventoryUI.grid.transferTargetInventory = (int)StorageInventoryIndices.Player;
		
		player.full_UI.leftNavUI = otherInventoryUI.grid.isActive ? otherInventoryUI.grid : null;
		
		
		pauseMenuUI.base_UI.grid.transferTargetInventory = (int)StorageInventoryIndices.Output;
		pauseMenuUI.base_UI.ui.Set( AppearanceTypeEnum.Smelter_Output );
		GenericMachineInstanceRef backdropMachineRef = new GenericMachineInstanceRef( machineRef );
		playerBackdrop.callback = InventoryGridUI.MakeClickBackdropFunction( () => backdropMachineRef, isLeftClick: true, isPlayerInventory: true );
		storageBackdrop.callback = InventoryGridUI.MakeClickBackdropFunction( () => backdropMachineRef, isLeftClick: true, isPlayerInventory: false );
		otherInventoryUI.grid.ResetToTop();

		if ( SceneUtil.Scene_IsClient() ) {
			NetClientManager.instance.myScene.emmClient.ClientEnqueueMessage( (int)NetMsgTypeEntity.Request_Open_Chest, new NetMsgRequestOpenChest( curMachine, open: true ) );
		} else
			Open();
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void Refresh( bool hardRefresh = false ) {
		otherInventoryUI.grid.ResetToTop();
		if ( SceneUtil.Scene_IsClient() ) {
			Network_ClientEnqueueMessage( NetMsgTypeEntity.Request_Inventory_Status, new NetMsgRequestInventoryStatus( new GenericMachineInstanceRef(curMachine), (int)InventoryUI.StaticConstants.INV_INDEX_FOR_MACHINE ) );
		} else
			Set();
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void Set() {
		ChestInstance curChest = curMachine.instance as ChestInstance;

		otherInventoryUI.grid.ResetToTop();
		otherInventoryUI.grid.SetInventory( ref curChest.MainInventoryRef(), curMachine, 0 );
		otherInventoryUI.grid.RefreshWithDefaultSettings();
		
		Inventory output = curChest.OutputInventoryRef();
		using ( output_noFilter.ScopeModification() ) {
			output_noFilter.UpdateFromInventory( ref output );
			pauseMenuUI.base_UI.grid.ResetToTop();
			pauseMenuUI.base_UI.ui.SetInventory( ref output_noFilter.inv, curMachine.typeEnum, (int)InventoryUI.StaticConstants.INV_INDEX_FOR_MACHINE );
		}
		pauseMenuUI.base_UI.grid.RefreshWithDefaultSettings();
		otherInventoryUI.grid.Set( otherInventoryUI.index, true );
	}



	[MethodImpl( MethodImplOptions.NoInlining )]
	public override void ProcessInput() {
		if ( !isOpen )
			return;

		if ( playerInventoryUI.grid.isActive && pauseMenuUI.base_UI.grid.isActive ) {
			pauseMenuUI.BaseIsInFocus();
			otherInventoryUI.grid._isActive = false;
			selectedInfoText.gameObject.SetActive( false );
		}
		
		int vertNav = InputWrapper.FlipClicked_DpadY();
		if ( vertNav != 0 ) {
			if ( otherInventoryUI.grid.isActive ) {
				if ( pauseMenuUI.base_UI.grid.isActive ) {
					pauseMenuUI.SetInventoryNavIndex(0);

					otherInventoryUI.grid._isActive = false;
					otherInventoryUI.Off();
					pauseMenuUI.base_UI.Off();
					pauseMenuUI.playerInvUI.grid._isActive = true;
					pauseMenuUI.playerInvUI.On();
					selectedInfoText.gameObject.SetActive( true );
				} else {
					otherInventoryUI.StorageIsInFocus();
				}
			} else {
				otherInventoryUI.grid._isActive = true;
				playerInventoryUI.grid._isActive = false;
				otherInventoryUI.On();
				playerInventoryUI.Off();
				selectedInfoText.gameObject.SetActive( false );
			}
		}
		
		if ( otherInventoryUI.grid.isActive && nav.shouldNavigate ) {
			int index = nav.selectedIndex;
			otherInventoryUI.Set( index, true );
		}
		
		
		ProcessJoystick();
		ProcessButtonPresses();
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public override void SoftRefresh() {
		playerInventoryUI.Refresh();
		pauseMenuUI.base_UI.Refresh();

		otherInventoryUI.Refresh();
	}
	
	[MethodImpl( MethodImplOptions.NoInlining )]
	public override void OnClose( bool closeCarouselUI = true ) {
		base.OnClose( closeCarouselUI );
		
		TransformRef.OnSetParent -= _NotifyNetworkWhenSendingChestToPlayerSpaceRoot;
		playerInventoryUI.Close();
		otherInventoryUI.grid._isActive = false;
		otherInventoryUI.Off();

		SystemSetup.instance.chestDrop.SnapToChest( null );
		
		var curChest = curMachine.instance as ChestInstance;

		if ( SceneUtil.Scene_IsServer() ) {
			curChest.pool.NotifyNetForChestUpdates();
		}
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public override void OnOpen() {
		base.OnOpen();
		
		grabDropStackBP.gameObject.SetActive( SceneUtil.isPlayingScene );
		grabDrop1BP.gameObject.SetActive( SceneUtil.isPlayingScene );
		
		playerInventoryUI.grid.RefreshWithDefaultSettings();

		if ( Player.instance.isLocalPlayer ) {
			pauseMenuUI.UpdateInfoModeUI( Player.instance.IsInfoModeOn );
			
			for ( int i = turnOffWhenJustPlayerInventory.Count-1, iMin = 0; i >= iMin; i-- ) {
				turnOffWhenJustPlayerInventory[i].gameObject.SetActive( SceneUtil.isPlayingScene );
			}
			playerBackdrop.gameObject.SetActive( !SceneUtil.isPlayingScene );
			playerSortButton.gameObject.SetActive( SceneUtil.isPlayingScene );
		}

		if ( SceneUtil.isPlayingScene ) {
			playerInventoryUI.grid._isActive = true;
			otherInventoryUI.grid._isActive = false;
			playerInventoryUI.Set( Player.instance.hotbarIndex );
			playerInventoryUI.SetActive( true, false );
			otherInventoryUI.SetActive( false, false );

			pauseMenuUI.base_UI.grid.leftNavUI = playerInventoryUI.grid;
			Player.instance.full_UI.leftNavUI = otherInventoryUI.grid;
		}
		
		if ( SceneUtil.Scene_IsClient() ) {
			NetClientManager.instance.myScene.emmClient.ClientEnqueueMessage( (int)NetMsgTypeEntity.Request_Open_Machine_Menu, new NetMsgRequestOpenChest( curMachine, true ) );
		}
	}
	
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void UpdateSelectedText() {

		ResourceInfo selectedRes;
		if ( playerInventoryUI.grid.isActive ) {
			selectedRes = playerInventoryUI.selectedInfo;
		} else
			selectedRes = otherInventoryUI.selectedInfo;

		if ( selectedRes == null || selectedRes.uiVoxelIndex == VoxelType._EMPTY ) {
			resSelectedCG.alpha = 0;
			emptySelectionCG.alpha = 1;
		}
		else {
			resSelectedCG.alpha = 1;
			emptySelectionCG.alpha = 0;
			
			selectedInfoText.text = $"<b>{selectedRes.name}</b> <color=#bbb>({selectedRes.tierEnum})</color>\n<color=#bbb><i>{selectedRes.primaryFunctions.element.description}</i></color>\n<color=yellow>N/A</color>";
		}	
	}
}
