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
	public int _curResourceId = int.MinValue;
	public ResourceInfo _resourceType;
	
	public int _resourceQuantity;

	[SerializeField] CanvasGroup coloredMask;
	
	[SerializeField] CanvasGroup grayedOutMask;
	[SerializeField] CanvasGroup availableBackground;
	
	[SerializeField] List<Image> resourceIcons;
	[SerializeField] List<CanvasGroup> selectedMasks;
	[SerializeField] List<TextMeshProUGUI> resourceCountTexts;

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

		_needsToClear = false;


		if ( this._curResourceId != info.uiVoxelIndex ) {
			
			if ( info.uiVoxelIndex == VoxelType._EMPTY ) {
				grayedOut = false;
			} else {
				RendererInfo rendererInfo = VoxelWorld.instance.GetRenderer( info.uiVoxelIndex );
				for ( int i = 0; i < resourceIcons.Count; i++ ) {
					resourceIcons[i].sprite = rendererInfo.ui_sprite;
				}
			}
		}

		_resourceType = info;
		_curResourceId = info.uiVoxelIndex;
		_resourceQuantity = quantity;

		for ( int i = 0; i < resourceCountTexts.Count; i++ ) {
			resourceCountTexts[i].text = quantity == -1 ? "" : quantity.ToString();
		}

		if ( grayedOut != _grayedOut ) {
			_grayedOut = grayedOut;
			RefreshCG( coloredMask, !grayedOut );
			RefreshCG( grayedOutMask, grayedOut );
		}
	}



	[MethodImpl( MethodImplOptions.NoInlining )]
	public virtual void Clear() {
		
		Set( ResourceInfo.Empty(), -1 );
		SetSelected( false );

		RefreshCG( coloredMask, false );
	}
}
