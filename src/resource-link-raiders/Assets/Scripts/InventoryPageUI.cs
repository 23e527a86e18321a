/*
 * Runs one inventory page of the inventory and crafting screen. It exposes its InventoryUI's
 * selection as coordinates, index, stack and info, with the last two null while its grid is
 * inactive. That selection drives the inspector panel and the button prompts. InitRenderTexture
 * spawns the combined menu on the server, parents it into the main scene and routes the player's
 * preview render texture to this page's camera and image. ProcessInput keeps tempSelectedBuilding
 * in step with the selection, which UpdateInspector reads; SetTempBuilding looks up the building
 * and passes it to the player's temporary builder. Open shows the main mask and reloads the
 * InventoryUI with the standard slot count, and Close hides the mask and clears isOpen.
 */
using System;
using System.Runtime.CompilerServices;
using Cookie;
using Mirror;
using RFLib.NymphECS.Input;
using NPMRFLib;
using RFLib.Utility;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.Rendering;
using Debug = UnityEngine.Debug;

public partial class InventoryPageUI : MonoBehaviour
{
	[SerializeField] InventoryUI inventoryUI;
	
	public InventoryGridUI inventoryGridUI;
	[Space(10)]
	[SerializeField] InventoryAndCraftingUI combinedMenuUI;
	[SerializeField] JoystickNavContainer inventoryNav;
	[SerializeField] MouseInteraction craftingSectionMouseover;
	[SerializeField] MouseInteraction background;
	
	[Header( "UI Refs")]
	[SerializeField] GameObject contentObj;
	[SerializeField] Camera renderCamera; 
	[SerializeField] RawImage renderImage;
	
	[SerializeField] TMPro.TextMeshProUGUI selectedInfoName;
	[SerializeField] TMPro.TextMeshProUGUI selectedInfoDescription;
	[SerializeField] TMPro.TextMeshProUGUI selectedInfoQuantity;
	
	[SerializeField] Image selectedInfoIcon;

	[SerializeField] CanvasGroup isBuildingMask;
	[SerializeField] CanvasGroup isEquipmentMask;
	
	[Space(10)]
	[SerializeField] CanvasGroup inspectorMask;
	[SerializeField] CanvasGroup inspectorContentMask;
	[SerializeField] CanvasGroup inspectorNoResourceMask;
	[SerializeField] CanvasGroup mainMask;

	[Header( "Button Prompts")]
	[SerializeField] ButtonPromptUI buildPrompt;
	[SerializeField] ButtonPromptUI navigatePrompt;
	[SerializeField] ButtonPromptUI exitMenuPrompt;
	[SerializeField] ButtonPromptUI sortButtonPrompt;
	
	
	[Header( "Mouse Button Prompts")]
	[SerializeField] ButtonPromptUI pickUpDropMKBBP;
	[SerializeField] ButtonPromptUI pickUpSplitStackBP;
	
	[SerializeField] ButtonPromptUI drop1BP;
	
	
	[SerializeField] ButtonPromptUI assignToPrimarySlotBP;
	
	[SerializeField] ButtonPromptUI assignToSecondarySlotBP;



	public float rightJoystickStartTime;
	public Direction_4Way lastRightStickDirection;

	[NonSerialized] public bool hasFocus;

	public bool isOpen;
	
	[NonSerialized] public BuilderInfo tempSelectedBuilding;
	
	/// <summary>
	/// Converts the InventoryUI's flat index with the grid's row-major mapping. SetCoords does the
	/// reverse: with 8 columns, (3,2) selects slot 19.
	/// </summary>
	public Vector2Int selectedCoords { [MethodImpl( MethodImplOptions.NoInlining )] get => inventoryGridUI.GetCoords( inventoryUI.index ); }
	
	[MethodImpl( MethodImplOptions.NoInlining )] public void SetCoords( Vector2Int coords ) => inventoryUI.SetToSlotIndex( coords.y*inventoryGridUI.tableDimensions.x + coords.x );
	
	public int selectedIndex { [MethodImpl( MethodImplOptions.NoInlining )] get => inventoryUI.index; }
	
	/// <summary>
	/// Null while the grid is inactive, so an unfocused page reads as having no selection.
	/// </summary>
	public ResourceStack selectedStack { [MethodImpl( MethodImplOptions.NoInlining )] get => inventoryGridUI.isActive ? inventoryUI.selectedStack : null; }
	public ResourceInfo selectedInfo { [MethodImpl( MethodImplOptions.NoInlining )] get => inventoryGridUI.isActive ? inventoryUI.selectedInfo : null; }

	public bool isFirstFrameOpen;

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void Start() {
	}

	/// <summary>
	/// From nav index 0 it jumps to the player's base container, otherwise to the full container,
	/// landing on slot 0 either way.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void CrossInventoryNavCallback() {
		JoystickNavContainer otherContainer = inventoryNav.index == 0 ? Player.instance.nav.baseContainer : Player.instance.nav.fullContainer;
		otherContainer.SetIndex( 0 );
	}

	/// <summary>
	/// The set-as-empty flag is forced on during setup and restored to its previous value at the
	/// end.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void InitRenderTexture() {

		bool invAlreadySet = inventoryUI.configureSetEmpty.setAsEmpty;
		inventoryUI.configureSetEmpty.setAsEmpty = true;
		// Spawning through Mirror gives the menu the network identity whose netId is read below.
		NetworkServer.Spawn( combinedMenuUI.gameObject );

		SceneUtil.ForceMainScene();
		combinedMenuUI.transform.SetParent( SceneUtil.GetActiveScene().rootObjRef.GetTransform() );

		combinedMenuUI.transform.position = new Vector2( 10000.5f, 10000.5f );
		combinedMenuUI.craftingUI.rect.localScale = Vector3.one;

		combinedMenuUI.playerInvUI.playerInvController.isActive = true;
		Player.instance.InstantiateCraftingSelection();
		
		MecanimPreviewUI previewUI = Player.instance.clientPreview;
		// The preview's render texture serves as both the camera's target and the image's texture,
		// so the image shows what the camera draws.
		renderImage.texture = previewUI.renderTexture;
		renderCamera.targetTexture = previewUI.renderTexture;
		previewUI.RenderInstance( combinedMenuUI.gameObject, true, true );
		contentObj.SetActive( true );
		
		// The request carrying the menu's netId is enqueued through a delayed scene action with
		// delay 0 rather than inline.
		uint netId = combinedMenuUI.GetComponent<NetworkIdentity>().netId;
		this.ExecuteActionDelayed_Scene( () => NetClientManager.instance.myScene.emmClient.ClientEnqueueMessage( (int)NetMsgTypeEntity.Request_PauseMenuUI_NetId, new NetMsgRequestPauseMenuUINetId() { menuId = netId } ), 0 );
		inventoryUI.configureSetEmpty.setAsEmpty = invAlreadySet;
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void UpdateInventoryPage() {
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void DeselectAll() {
		inventoryGridUI.RefreshWithDefaultSettings();

	}

	/// <summary>
	/// Treats the grid's backdrop focus flag as the mouse-over state.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public bool HasMouseOver() {
		return inventoryGridUI.ui.backdropIsFocused;
	}

	/// <summary>
	/// Returns the resource of the first raycast hit that has a slot component. It returns null
	/// when there is no event system or when no hit is a slot.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public ResourceInfo GetCurrentMouseOverRes() {
		if ( inventoryUI.eventSystemRef != null ) {

			foreach ( GameObject raycastResultGameObject in inventoryUI.raycastResultGameObjects ) {
				if ( raycastResultGameObject.TryGetComponent( out InventoryResourceSlotUI resSlotUI ) ) {
					return resSlotUI.resourceType;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// First hides the content, the no-resource mask, the build prompt and both type masks; each
	/// branch then turns back on only what applies.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void UpdateInspector() {
		inspectorContentMask.alpha = 0;
		inspectorNoResourceMask.alpha = 0;
		buildPrompt.isHidden = true;
		isBuildingMask.alpha = 0;
		isEquipmentMask.alpha = 0;

		// With no temporary building, the content mask is shown.
		if ( tempSelectedBuilding == null ) {
			inspectorNoResourceMask.blocksRaycasts = false;
			inspectorNoResourceMask.alpha = 0;
			inspectorContentMask.alpha = 1;
		} else if ( selectedInfo == null || selectedInfo.resId == VoxelType._EMPTY ) {

			// For the stationary mining drill with an empty selection, the no-resource view
			// appears only when the mouse is over the drill's own mine location.
			if ( tempSelectedBuilding == BuilderInfo.stationaryMiningDrill ) {
				
				Vector2Int mineLocation = inventoryUI.curMachRef.mach.homePositionWithElementMod;
				Vector2Int hoverPosition = VoxelWorld.HomeAndOffsetPositionToMineLocation( mineLocation, TileUtil.MouseOverVector() );
				
				if  ( mineLocation != hoverPosition  )
					inspectorNoResourceMask.blocksRaycasts = false;
				else {

					inspectorMask.alpha = 1;
					inspectorContentMask.alpha = 0;
					inspectorNoResourceMask.alpha = 1;
				}
			} else {
				inspectorNoResourceMask.blocksRaycasts = false;
			}
		} else {
			inspectorMask.alpha = 1;
			
			// The name field shows the crafting id, and the icon comes from the voxel renderer for
			// the same UI voxel index.
			selectedInfoName.text = "Crafting Id: " + selectedInfo.uiVoxelIndex;
			selectedInfoIcon.sprite = VoxelWorld.instance.GetRenderer( selectedInfo.uiVoxelIndex ).ui_sprite;
			
			selectedInfoDescription.text = selectedInfo.description;

			isBuildingMask.alpha = 0;
			isEquipmentMask.alpha = 0;
		}
		
		
	}


	/// <summary>
	/// Starts with every optional prompt hidden; the pick-up/drop prompt follows focus.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void UpdateButtonSuggestions() {
		
		pickUpDropMKBBP.isHidden = !hasFocus;
		pickUpSplitStackBP.isHidden = true;
		drop1BP.isHidden = true;
		assignToPrimarySlotBP.isHidden = true;
		assignToSecondarySlotBP.isHidden = true;


		
			ResourceStack heldStack = Player.instance.curResourceStack;
			bool isStackHeld = heldStack != null;
			// Drop-one needs a held stack of more than one item, so a held stack of 1 hides it.
			bool hasQuantityForDrop1 = isStackHeld && heldStack.amount > 1;
			// An empty selection (null or the empty voxel type) hides the split prompt and both
			// assign prompts.
			bool selectionIsEmpty = selectedStack == null || selectedStack.resId == VoxelType._EMPTY;
			
			pickUpSplitStackBP.isHidden = selectionIsEmpty;
			drop1BP.isHidden = !hasQuantityForDrop1;

			assignToPrimarySlotBP.isHidden = selectionIsEmpty;
			assignToSecondarySlotBP.isHidden = selectionIsEmpty;
	}



	/// <summary>
	/// Marks the InventoryUI empty under the temp-builder machine type, then looks up the building
	/// for the selected resource, using -1 when nothing is selected, and has the player update its
	/// temporary builder.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void SetTempBuilding() {
		inventoryUI.configureSetEmpty.setAsEmpty = true;
		inventoryUI.SetAsEmpty( MachineTypeEnum.TempBuilder, 0 );
		ResourceInfo selectedRes = selectedInfo;

		int resId = selectedRes == null ? -1 : selectedRes.resId;
		tempSelectedBuilding = BuildingModify.Get( resId );
		Player.instance.UpdateTempBuilder();
	}
	
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void ClearTempSelectedBuilding() {
	}

	/// <summary>
	/// Acts only while the grid's backdrop has focus.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void ProcessInput() {
		
		if ( inventoryGridUI.ui.backdropIsFocused ) {

			// A stack selected in the player's full grid takes precedence and clears the temporary
			// building.
			if ( Player.instance.full_UI.ui.selectedStack != null ) {
				tempSelectedBuilding = null;
			} else if ( inventoryGridUI.isActive ) {
		
				ProcessJoystick();
				ProcessButtonPresses();
				
				// The temporary building follows the selection. A resource with a building modify
				// sets it, and an empty selection or a resource without one clears it.
				if ( selectedInfo == null || selectedInfo.resId == VoxelType._EMPTY || selectedInfo.buildingModify == null ) {
					tempSelectedBuilding = null;

				} else {
					tempSelectedBuilding = selectedInfo.buildingModify;
				}
			}
		}
	}

	
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void ProcessJoystick() {
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void ProcessButtonPresses() {
	}

	

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void Open() {
		
		RefreshCG(mainMask, true);
		
		// Turning set-as-empty off here reverses SetTempBuilding, which turns it on.
		inventoryUI.configureSetEmpty.setAsEmpty = false;
		
		inventoryUI.Set();
		inventoryUI.targetNumSlots = InventoryConstants.NUM_INV_SLOTS;

		// The pause menu's index reset is requested only when a local menu manager exists.
		if ( Player.localMenuManager != null )
			Player.localMenuManager.pauseMenuUI.resetIndex = true;

	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void Close() {
		RefreshCG( mainMask, false );

		isOpen = false;
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void Refresh( bool hardRefresh = false ) => inventoryUI.Refresh();

	/// <summary>
	/// Reapplies the current selection index to the InventoryUI.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void Set() => inventoryUI.Set( selectedIndex );
	
}
