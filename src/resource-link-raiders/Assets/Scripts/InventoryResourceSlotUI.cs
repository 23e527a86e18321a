/*
 * Displays one inventory slot. It stores the resource id, info and quantity it shows, and drives
 * its icons, count texts and canvas-group masks for the selected, colored and grayed-out states.
 * Set is the central path: SetSlot, SetupSingle and Clear turn ids, stacks or emptiness into a Set
 * call, and id 0 or a non-positive count clears the slot instead. IsEmpty treats ids of 0 or less
 * as empty, while hasResourceSet is true for any id above -1. CreateView builds the slot's child
 * objects in code.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class InventoryResourceSlotUI : MouseInteraction
{
	/// <summary>
	/// Starts at int.MinValue so the first Set always sees a changed id.
	/// </summary>
	public int _curResourceId = int.MinValue;
	public ResourceInfo _resourceType;
	
	public int _resourceQuantity;

	[SerializeField] CanvasGroup coloredMask;
	
	[SerializeField] CanvasGroup grayedOutMask;
	[SerializeField] CanvasGroup availableBackground;
	
	[SerializeField] List<Image> resourceIcons;
	[SerializeField] List<CanvasGroup> selectedMasks;
	[SerializeField] List<TextMeshProUGUI> resourceCountTexts;
	public TextMeshProUGUI topText;
	public Color caredColor;
	public Color unCaredColor;

	public int curResourceId {
		[MethodImpl( MethodImplOptions.NoInlining )]
		get { return _curResourceId; }
	}

	public bool hasResourceSet {
		[MethodImpl( MethodImplOptions.NoInlining )]
		get => _curResourceId > -1;
	}

	public ResourceInfo resourceType {
		[MethodImpl( MethodImplOptions.NoInlining )]
		get { return _resourceType; }
	}

	public int resourceQuantity {
		[MethodImpl( MethodImplOptions.NoInlining )]
		get { return _resourceQuantity; }
	}

	/// <summary>
	/// Empty slots give ResourceStack.EMPTY; any other slot gives a new stack of its id and
	/// quantity, and that quantity is -1 for slots set without a count.
	/// </summary>
	public ResourceStack itemStack {
		[MethodImpl( MethodImplOptions.NoInlining )]
		get => IsEmpty() ? ResourceStack.EMPTY : new ResourceStack( _curResourceId, _resourceQuantity );
	}
	
	[SerializeField] public RectTransform _rect;
	
	[Header("Mouse & Keyboard UI")]
	[SerializeField] CanvasGroup xCanvasGroup;
	
	public bool _grayedOut;
	public bool _needsToClear;
	
	public RectTransform rect {
		[MethodImpl( MethodImplOptions.NoInlining )]
		get => _rect; }
	public bool grayedOut {
		[MethodImpl( MethodImplOptions.NoInlining )]
		get { return _grayedOut; }
	}

	public bool needsToClear {
		[MethodImpl( MethodImplOptions.NoInlining )]
		get => _needsToClear;
	}


	/// <summary>
	/// Each selected mask follows the selected flag; this class does not read highlight, but the
	/// shortcut-menu subclass does.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public virtual void SetSelected( bool selected, bool highlight = false ) {

		if ( selectedMasks.Count > 0 )
			RefreshCG( selectedMasks[0], selected );
		for ( int i = 1; i < selectedMasks.Count; i++ ) {
			RefreshCG( selectedMasks[i], selected );
		}
	}
	
	[MethodImpl( MethodImplOptions.NoInlining )]
	public virtual void Set( ResourceInfo info, int quantity, bool grayedOut = false, bool xedOut = false ) {

		// Any Set cancels a pending clear.
		_needsToClear = false;


		// Icons change only when the id changes. Switching to id 0 forces the slot out of the
		// grayed state and leaves the icons as they were.
		if ( this._curResourceId != info.uniqueId ) {
			
			if ( info.uniqueId == 0 ) {
				grayedOut = false;
			} else {
				for ( int i = 0; i < resourceIcons.Count; i++ ) {
					resourceIcons[i].sprite = info.rawSprite;
				}
			}
		}

		_resourceType = info;
		_curResourceId = info.uniqueId;
		_resourceQuantity = quantity;

		for ( int i = 0; i < resourceCountTexts.Count; i++ ) {
			// A quantity of -1 means no count and shows empty text; Clear and SetSlot(int) pass
			// it.
			resourceCountTexts[i].text = quantity == -1 ? "" : quantity.ToString();
		}

		// Masks update when the gray state changes or when the colored mask's visibility disagrees
		// with it. After Clear hides the colored mask, a non-grayed Set finds alpha 0, so (0 > 0)
		// == false holds and the masks are redrawn.
		if ( grayedOut != _grayedOut || coloredMask != null && ( coloredMask.alpha > 0f ) == grayedOut ) {
			_grayedOut = grayedOut;
			RefreshCG( coloredMask, !grayedOut );
			RefreshCG( grayedOutMask, grayedOut );
		}
	}



	[MethodImpl( MethodImplOptions.NoInlining )]
	public virtual void SetSlot( int resId ) {
		if ( resId == 0 ) {
			Clear();
			return;
		}
		Set( SaveState.GetResInfoFromId( resId ), -1 );
	}

	/// <summary>
	/// Stacks with id 0 or no items clear the slot instead of showing a zero count.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public virtual void SetSlot( ResourceStack stack ) {
		if ( stack.id == 0 || stack.count <= 0 ) {
			Clear();
			return;
		}
		Set( SaveState.GetResInfoFromId( stack.id ), stack.count );
	}

	/// <summary>
	/// Shows the empty info without a count, deselects the slot, then hides the colored mask that
	/// Set may have just shown.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public virtual void Clear() {
		
		Set( ResourceInfo.Empty(), -1 );
		SetSelected( false );

		RefreshCG( coloredMask, false );
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public bool IsEmpty() => _curResourceId <= 0;

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void SetupEmpty( InventoryUI.FilterFunction filter ) {
		Clear();
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void SetupSingle( int resId, InventoryUI.FilterFunction filter ) {
		if ( resId == 0 ) {
			Clear();
			return;
		}
		// Grayed out only when a filter exists and rejects the id; with no filter the slot is
		// never grayed.
		Set( SaveState.GetResInfoFromId( resId ), -1, filter != null && !filter( resId ) );
	}

	/// <summary>
	/// Clears first, then puts the given text in the top text and the given placeholder sprite in
	/// every icon.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void SetupEmptyWithText( string text, Sprite icon, InventoryUI.FilterFunction filter ) {
		Clear();
		topText.text = text;
		for ( int i = 0; i < resourceIcons.Count; i++ ) {
			resourceIcons[i].sprite = icon;
		}
	}

	public Image icon { [MethodImpl( MethodImplOptions.NoInlining )] get => resourceIcons[0]; }

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void SetSimple( string text ) {
		topText.text = text;
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public string GetFacilitatorInfoText() => IsEmpty() ? "" : _resourceType.displayName;

	/// <summary>
	/// A hidden group also stops taking input and raycasts.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public static void RefreshCG( CanvasGroup cg, bool isVisible ) {
		cg.alpha = isVisible ? 1f : 0f;
		cg.interactable = isVisible;
		cg.blocksRaycasts = isVisible;
	}

	public bool showSlot;

	/// <summary>
	/// Deactivates the whole GameObject, not only its alpha.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void SetShow( bool show ) {
		showSlot = show;
		gameObject.SetActive( show );
	}

	public SpriteRenderer spriteRenderer;
	public Image spriteImage;
	public Canvas canvas;
	public Image cross;
	public float armor;
	public bool isEquipped;

	public string count {
		[MethodImpl( MethodImplOptions.NoInlining )]
		get => resourceCountTexts.Count > 0 ? resourceCountTexts[0].text : "";
		[MethodImpl( MethodImplOptions.NoInlining )]
		set {
			for ( int i = 0; i < resourceCountTexts.Count; i++ ) {
				resourceCountTexts[i].text = value;
			}
		}
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void SetSpriteRendererColors( int spriteIndex, Vector3[] colors = null ) {
		// Uses the first color as RGB with full alpha; a null or empty array gives white.
		Vector3 rgb = colors != null && colors.Length > 0 ? colors[0] : Vector3.one;
		spriteRenderer.color = new Color( rgb.x, rgb.y, rgb.z );
	}

	/// <summary>A slot's view as the menus' prefabs held it: its masks, an icon, a count text and its top text.</summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public static InventoryResourceSlotUI CreateView( Transform parent, string name ) {
		var slot = new GameObject( name ).AddComponent<InventoryResourceSlotUI>();
		slot.transform.SetParent( parent );
		// The root carries the colored mask, the icon image and the sprite renderer; the other
		// parts are child objects.
		slot.coloredMask = slot.gameObject.AddComponent<CanvasGroup>();
		slot.grayedOutMask = new GameObject( "GrayedOut" ).AddComponent<CanvasGroup>();
		slot.availableBackground = new GameObject( "Available" ).AddComponent<CanvasGroup>();
		slot.selectedMasks.Add( new GameObject( "Selected" ).AddComponent<CanvasGroup>() );
		slot.resourceIcons.Add( slot.gameObject.AddComponent<Image>() );
		slot.resourceCountTexts.Add( new GameObject( "Count" ).AddComponent<TextMeshProUGUI>() );
		slot.topText = new GameObject( "Name" ).AddComponent<TextMeshProUGUI>();
		slot.spriteRenderer = slot.gameObject.AddComponent<SpriteRenderer>();
		slot.spriteImage = new GameObject( "Sprite" ).AddComponent<Image>();
		slot.cross = new GameObject( "Cross" ).AddComponent<Image>();
		foreach ( Component part in new Component[] { slot.grayedOutMask, slot.availableBackground, slot.selectedMasks[0], slot.resourceCountTexts[0], slot.topText, slot.spriteImage, slot.cross } )
			part.transform.SetParent( slot.transform );
		// Adding the Image gave the root a RectTransform, which is cached here as the slot's rect.
		slot._rect = slot.gameObject.GetComponent<RectTransform>();
		return slot;
	}
}
