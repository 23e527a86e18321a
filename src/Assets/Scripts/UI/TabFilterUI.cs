/*
 * Serializable, non-component state for a row of filter tabs driven by a RecipePageUI. Each
 * FilterUnit paints a selected mask, one of two unselected masks, and a highlight. The
 * selectedIndex setter deselects the old unit, clamps and selects the new one, and clears all
 * highlights and the EventSystem selection. Init wires each unit's mouse callbacks to the page.
 * The GreedyToggle methods only compute neighbouring indices, and GetIndexForFilter finds the unit
 * whose header order is closest to a given header.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using NaughtyAttributes;

[Serializable]
public class TabFilterUI
{
    [Serializable]
    public class FilterUnit
    {
        public string tag => _tag;
        public SchematicsHeader filterType;
        
        [SerializeField]
        public string _tag;
        
        [SerializeField] 
        public CanvasGroup selectedMask;
        [SerializeField] 
        public CanvasGroup leftUnselectedMask;
        [SerializeField] 
        public CanvasGroup rightUnselectedMask;

        [SerializeField]
        public Transform _mainXfm;
        public Transform mainXfm => _mainXfm;

        [SerializeField] 
        public MouseInteraction _mouseInteraction;
        public MouseInteraction mouseInteraction => _mouseInteraction;

        [SerializeField]
        public CanvasGroup _highlight;


        /// <summary>
        /// Selected shows only selectedMask. Unselected shows the left or the right mask according
        /// to isLeft, so (false, true) sets the left mask to 1.
        /// </summary>
        public void Select( bool selected, bool isLeft )
        {
            selectedMask.alpha = selected ? 1 : 0;
            leftUnselectedMask.alpha = !selected && isLeft ? 1 : 0;
            rightUnselectedMask.alpha = !selected && !isLeft ? 1 : 0;
        }
    
        public void ToggleHighlight( bool isOn )
        {
            _highlight.alpha = isOn ? 1 : 0;
        }
    }

    [SerializeField]
    public List<FilterUnit> filterUnits;

    public int numFilters => filterUnits.Count;

    public bool hasFilterSet => filterUnits.Count > 0;
    
    /// <summary>
    /// Needs at least one unit.
    /// </summary>
    public SchematicsHeader currentTag => filterUnits[selectedIndex].filterType;

    public int _selectedIndex;

    public int selectedIndex
    {
        get
        {
            return _selectedIndex;
        }
        
        set
        {
            // The old unit always gets the left unselected mask. The new one is told isLeft when
            // its index is below the previous one. With 4 filters, 7 clamps to 3 and -1 clamps to
            // 0.
            filterUnits[_selectedIndex].Select( false, true );
            var prevIndex = _selectedIndex;
            _selectedIndex = value;
            _selectedIndex = Mathf.Clamp(_selectedIndex, 0, numFilters-1);
            filterUnits[_selectedIndex].Select( true, _selectedIndex < prevIndex);
            
            foreach ( var filter in filterUnits )
            {
                filter.ToggleHighlight(false);
            }

            EventSystem customEventSystem = EventSystem.current;
            customEventSystem.SetSelectedGameObject(null);
        }
    }
    
    
    public void Init( RecipePageUI recipePageUI )
    {
        selectedIndex = 0;
        
        for ( int i = 0; i < filterUnits.Count; i++ )
        {
            // A for loop shares one i across iterations, so each delegate captures its own copy;
            // otherwise every delegate would see filterUnits.Count.
            int index = i;
            Action highlightOnCB = delegate
            {
                recipePageUI.FilterHighlightOn( filterUnits[index] );
                AkSoundEngine.PostEvent(AK.EVENTS.UI_SELECT, recipePageUI.gameObject);
            };
            Action highlightOffCB = delegate
            {
                recipePageUI.FilterHighlightOff( filterUnits[index] );
                AkSoundEngine.PostEvent(AK.EVENTS.UI_SELECT, recipePageUI.gameObject);
            };
            Action filterChangeCB = delegate
            {
                // The selection is repainted before the page hears about it.
                selectedIndex = index;
                recipePageUI.FilterSelected( filterUnits[index] );
            };
            
            filterUnits[i].mouseInteraction.SetCallbacks(highlightOnCB, highlightOffCB, filterChangeCB);
        }
    }

    public void Set( int index )
    {
        filterUnits[selectedIndex].Select( false, true );
        var prevIndex = selectedIndex;
        // The shift is relative and goes through the setter, which clamps it: from 1 with 4
        // filters, Set(5) lands on 3. The old unit is deselected twice and the new one selected
        // twice.
        selectedIndex += index;
        filterUnits[selectedIndex].Select( true, selectedIndex < prevIndex);
    }

    public Vector2Int GreedyToggleLeft()
    {
        // Returns a neighbour index as x, with y always 0, and does not change the selection; at
        // 0, left stays 0, and at the last unit, right stays there.
        return new Vector2Int( Mathf.Max( selectedIndex - 1, 0 ), 0 );
    }

    public Vector2Int GreedyToggleRight()
    {
        return new Vector2Int( Mathf.Min( selectedIndex + 1, numFilters - 1 ), 0 );
    }

    public Vector2Int GreedyToggleMax( Vector2Int coords )
    {
        // The upper bound never drops below 0, so an empty list yields x 0. y passes through
        // unchanged.
        return new Vector2Int( Mathf.Clamp( coords.x, 0, Mathf.Max( numFilters - 1, 0 ) ), coords.y );
    }

    public int GetIndexForFilter( SchematicsHeader filter )
    {
        List<SortableFilterUnit> sortableFilterUnits = new List<SortableFilterUnit>();

        foreach ( var unit in filterUnits )
        {
            // Distance is the absolute difference in header order; an exact match scores 0.
            SortableFilterUnit newUnit = new SortableFilterUnit
            {
                filterUnit = unit,
                distanceFromSelected = Math.Abs(unit.filterType.order - filter.order)
            };
            
            sortableFilterUnits.Add(newUnit);
        }
        
        // List.Sort is not stable, so units at equal distance may come back in any order. With
        // orders 0, 2, 4 and target 3, the result is either the 2 or the 4 unit. The list must not
        // be empty for the [0] below.
        sortableFilterUnits.Sort( new FilterUnitSorter() );

        return filterUnits.IndexOf(sortableFilterUnits[0].filterUnit);
    }

    public class SortableFilterUnit
    {
        public FilterUnit filterUnit;
        public int distanceFromSelected;
    }

    public class FilterUnitSorter : IComparer<SortableFilterUnit>
    {
        public int Compare(SortableFilterUnit x, SortableFilterUnit y)
        {
            return x.distanceFromSelected.CompareTo(y.distanceFromSelected);
        }
    }
}
