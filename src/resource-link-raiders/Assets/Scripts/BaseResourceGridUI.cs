/*
 * Lays out a grid of slot transforms in rows and columns and converts between a slot's flat index
 * and its (column, row) coordinates using row-major order, where index = y * columns + x.
 * Subclasses supply the table dimensions, slot counts, slot transforms, refresh and selection, and
 * the base class uses them to place slots, check their positions and move a row between the top
 * and the bottom of the visible area. The nested SlotsSetup holds the layout numbers (start
 * position, spacing, slot size) and the optional scroll content, scrollbar and viewport.
 * prevTopRowIndex records which inventory row sits at the top of the visible grid, and both index
 * conversions read it. Init sizes the scroll content from the row count before it calls the
 * subclass refresh.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public abstract class BaseResourceGridUI : MonoBehaviour
{
	/// <summary>
	/// Neighboring grids in each direction; InventoryNavigator reassigns leftNavUI when focus moves
	/// between grids.
	/// </summary>
	public BaseResourceGridUI leftNavUI;
	public BaseResourceGridUI rightNavUI;
	public BaseResourceGridUI upNavUI;
	public BaseResourceGridUI downNavUI;
	[Space(10)]
	public SlotsSetup slotsSetup = new SlotsSetup();
	public InventoryUI.FilterFunction myFilterFunc;
	public GenericMachineInstanceRef curMachine;
	/// <summary>
	/// Marked NonSerialized and given no initializer, so it is null on every instance until
	/// something assigns it.
	/// </summary>
	[System.NonSerialized] public HashSet<int> depositedResources;
	

	public RectTransform xfmForSlots;

	public bool shouldCycle;

	/// <summary>
	/// Backing fields for the read-only properties below; InventoryNavigator writes _isActive
	/// directly to move focus between grids.
	/// </summary>
	public bool _isActive;
	public int _leftNavIndex;
	public int _rightNavIndex;
	public int _upNavIndex;
	public int _downNavIndex;

	public JoystickNavContainer _containerRef;
	public int _uiIndex;

	/// <summary>
	/// Inventory row shown at the top of the visible grid. It starts at -1 and is set by
	/// ShiftTopRowToBottom and ShiftBottomRowToTop.
	/// </summary>
	public int prevTopRowIndex = -1;

	public GridComponent gridComponent = new GridComponent();
	public RectTransform overrideGridXfm;
	/// <summary>
	/// Second grid whose slot positions ResetPseudoElementsIfPossible restores; it may be null.
	/// </summary>
	public BaseResourceGridUI pseudo;

	public bool isActive { [MethodImpl( MethodImplOptions.NoInlining )] get => _isActive; }
	public int leftNavIndex	{ [MethodImpl( MethodImplOptions.NoInlining )] get => _leftNavIndex; }
	public int rightNavIndex { [MethodImpl( MethodImplOptions.NoInlining )] get => _rightNavIndex; }
	public int upNavIndex { [MethodImpl( MethodImplOptions.NoInlining )] get => _upNavIndex; }
	public int downNavIndex { [MethodImpl( MethodImplOptions.NoInlining )] get => _downNavIndex; }

	public virtual int inventoryIndex { [MethodImpl( MethodImplOptions.NoInlining )] get => _containerRef.index; }

	public abstract Vector2Int tableDimensions {get;}
	
	public abstract int GetNumActiveSlots();
	public abstract int GetNumInvSlots();
	public abstract int GetTargetNumSlots();

	public abstract RectTransform GetXfmForSlot( int index );
	/// <summary>
	/// Row-major index: with 8 columns, coords (3,2) give 2*8+3 = 19.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )] public int GetIndex( Vector2Int coords ) => coords.y * tableDimensions.x + coords.x;

	public abstract void RefreshWithDefaultSettings( bool hardRefresh = false );
	public abstract void Set( int selectedIndex, bool highlight = false );

	[MethodImpl( MethodImplOptions.NoInlining )] public void ResetToTop() => slotsSetup.ResetScrollToTop();
	
	/// <summary>
	/// Inverse of GetIndex: index 19 with 8 columns gives (19%8, 19/8) = (3,2).
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )] public Vector2Int GetCoords( int index ) => new Vector2Int( index % tableDimensions.x, index / tableDimensions.x );
	
	
	/// <summary>
	/// Sets the content height from rows times vertical spacing before the refresh draws the slots,
	/// and falls back to the content's parent as the viewport when none was assigned. Every table
	/// row counts as visible, and the row-shift methods use that count to find the bottom row.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public virtual void Init( JoystickNavContainer container ) {

		slotsSetup.UpdateHeight( tableDimensions.y );

		slotsSetup.TryGetScrollViewport();

		slotsSetup.numVisibleRows = tableDimensions.y;

		RefreshWithDefaultSettings();
		
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void Refresh() {
		gridComponent.ClearActiveSlots();
		gridComponent.SetActiveSlots();
		gridComponent.UpdateActiveTab();
	}

	[MethodImpl( MethodImplOptions.NoInlining )] public virtual InventoryUI GetInventoryUI() => null;

	/// <summary>
	/// Shows or clears the cross sprite on one slot. Indices outside the slot list are ignored, and
	/// so are grids without an InventoryUI; the base GetInventoryUI returns null.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void _UpdateSlotXOut( int index, bool xOut ) {
		InventoryUI inventoryUI = GetInventoryUI();
		if ( inventoryUI != null && index >= 0 && index < inventoryUI.slots.Count )
			inventoryUI.slots[index].cross.sprite = xOut ? TerminalManager.instance.GetXSpr() : null;
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void ClampCoords( ref Vector2Int coords ) {
		// Keeps coords inside the table: in an 8x4 table, (9,-1) becomes (7,0).
		coords.x = Mathf.Clamp( coords.x, 0, tableDimensions.x - 1 );
		coords.y = Mathf.Clamp( coords.y, 0, tableDimensions.y - 1 );
	}
	
	/// <summary>
	/// Scrolls back to the top, then moves the last table row into the bottom visible row.
	/// ShiftTopRowToBottom also records that row as the top row and refreshes.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void RotateRows() {
		slotsSetup.ResetScrollToTop();
		int lastRowIndex = tableDimensions.y - 1;
		ShiftTopRowToBottom( lastRowIndex );
	}
	
	/// <summary>
	/// Compares each active slot's local position, truncated to integers and read as grid coords,
	/// with the slot's index, and repositions every slot that disagrees. A single refresh runs
	/// after the loop, and only if something moved; the return value tells the caller whether that
	/// happened.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public bool ValidateSlotPositions() {
		bool needsRefresh = false;
		for ( int i = 0, imax = GetNumActiveSlots(); i < imax; i++ ) {
			RectTransform slotXfm = GetXfmForSlot( i );
			int expectedSlotIndex = GetIndex( slotXfm.localPosition.TruncateVector2IntPos() );
			if ( expectedSlotIndex != i ) {
				needsRefresh = true;
				PositionSlotObjectAtIndex( slotXfm, i );
			}
		}
		if ( needsRefresh )
			RefreshWithDefaultSettings();
		return needsRefresh;
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void ShiftTopRowToBottom( int rowIndex ) {
		// Each column's slot in rowIndex moves to the bottom visible row. With numVisibleRows 4
		// they land at row 3, y = startPos.y - 3*spacing.y.
		int bottomRowIndex = slotsSetup.numVisibleRows - 1;
		for ( int x = 0; x < tableDimensions.x; x++ ) {
			RectTransform slotXfm = GetXfmForSlot( GetIndex( new Vector2Int(x,rowIndex) ) );
			PositionSlotObjectAtIndex( slotXfm, x, bottomRowIndex );
		}
		// Recorded before the refresh so that the index conversions use the new top row.
		prevTopRowIndex = rowIndex;
		RefreshWithDefaultSettings();
	}

	/// <summary>
	/// Moves each slot of the bottom visible row to row 0, marks the last table row as the top row,
	/// and refreshes.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void ShiftBottomRowToTop() {
		for ( int x = 0; x < tableDimensions.x; x++ ) {
			RectTransform slotXfm = GetXfmForSlot( GetIndex( new Vector2Int(x,slotsSetup.numVisibleRows-1) ) );
			PositionSlotObjectAtIndex( slotXfm, x, 0 );
		}
		prevTopRowIndex = tableDimensions.y - 1;
		RefreshWithDefaultSettings();
	}
	
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void PositionSlotObjectAtIndex( RectTransform slotXfm, int index ) => PositionSlotObjectAtIndex( slotXfm, index % tableDimensions.x, index / tableDimensions.x );

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void PositionSlotObjectAtIndex( RectTransform slotXfm, int colIndex, int rowIndex ) {
		// The top-left pivot makes localPosition the slot's top-left corner: columns step right by
		// spacing.x and rows step down by spacing.y. With startPos (10,-5), spacing (64,64),
		// column 2 and row 1, the slot lands at (138,-69).
		slotXfm.pivot = new Vector2( 0, 1 );
		slotXfm.localPosition = new Vector2( slotsSetup.startPos.x + colIndex * slotsSetup.spacing.x, slotsSetup.startPos.y - rowIndex* slotsSetup.spacing.y );
		slotXfm.sizeDelta = slotsSetup.xfmSize;
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void ShiftRow( int prevRowIndex, int targetRowIndex ) {
		// Without slot rotation, shiftCount accumulates the net number of rows moved; shifting
		// from row 0 to row 3 adds 3. A shift that starts from row 0 moves the top row down, and
		// any other start moves the bottom row up.
		if ( !slotsSetup.rotateSlots )
			slotsSetup.shiftCount += targetRowIndex - prevRowIndex;
		if ( prevRowIndex == 0 )
			ShiftTopRowToBottom( targetRowIndex );
		else
			ShiftBottomRowToTop();
	}
	
	[MethodImpl( MethodImplOptions.NoInlining )]
	public int SlotIndexToInventorySlotIndex( int index ) {
		// Keeps the column and offsets the row by prevTopRowIndex. With 8 columns and
		// prevTopRowIndex 2, visible slot 9 (column 1, row 1) maps to 1 + 3*8 = 25.
		return index % tableDimensions.x + (prevTopRowIndex + index / tableDimensions.x) * tableDimensions.x;
	}
	
	[MethodImpl( MethodImplOptions.NoInlining )]
	public int InventorySlotIndexToSlotIndex( int index ) {
		// Reverse mapping; a row above the top row wraps around the table. With 8 columns, 4 rows
		// and prevTopRowIndex 2, index 9 (row 1) gives row -1, which wraps to 3, so the result is
		// 3*8+1 = 25.
		Vector2Int coords = GetCoords( index );
		int row = coords.y - prevTopRowIndex;
		if ( row < 0 )
			row += tableDimensions.y;
		return row * tableDimensions.x + coords.x;
	}

	/// <summary>
	/// Serializable layout and scroll settings shared by the grid's placement and scrolling code.
	/// </summary>
	[System.Serializable]
	public class SlotsSetup
	{
		public Vector2 startPos;
		public Vector2 spacing;
		public Vector2 xfmSize;
		public bool isScroll;
		public RectTransform scrollContent;
		public Scrollbar scrollbar;
		public RectTransform scrollViewport;
		[NaughtyAttributes.ReadOnly] public int numVisibleRows;
		public bool rotateSlots;
		public int _shiftCount;
		public const int MIN_COLUMNS = 8;
		public float _curHeight;

		/// <summary>
		/// Recovers the row count from the stored height: a height of 256 with spacing 64 gives 4.
		/// Zero or negative spacing returns 0 instead of dividing.
		/// </summary>
		public int totalNumRows { [MethodImpl( MethodImplOptions.NoInlining )] get => spacing.y > 0 ? Mathf.RoundToInt( _curHeight / spacing.y ) : 0; }

		public int shiftCount {
			[MethodImpl( MethodImplOptions.NoInlining )]
			get => _shiftCount;
			[MethodImpl( MethodImplOptions.NoInlining )]
			set => _shiftCount = value;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public void UpdateHeight( int totalRows ) {
			// The height is stored even when the grid does not scroll, so totalNumRows still
			// works; only scroll layouts resize the content.
			_curHeight = totalRows * spacing.y;
			if ( isScroll && scrollContent != null )
				scrollContent.sizeDelta = new Vector2( scrollContent.sizeDelta.x, _curHeight );
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public void ResetScrollToTop() {
			// Does nothing for grids that do not scroll. Either reference may be null and is then
			// skipped.
			if ( !isScroll )
				return;
			if ( scrollContent != null )
				scrollContent.anchoredPosition = new Vector2( scrollContent.anchoredPosition.x, 0 );
			if ( scrollbar != null )
				scrollbar.value = 1;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public void TryGetScrollViewport() {
			if ( scrollViewport == null && scrollContent != null )
				scrollViewport = scrollContent.parent as RectTransform;
		}
	}
}
