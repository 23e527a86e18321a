/*
 * Slot variant for a shortcut menu: selection shows as one highlight mask driven only by the
 * highlight flag, and a toolbar number can appear on the slot. The overridden Set goes through an
 * overload that takes a toolbar index, so a plain Set hides the number. SetAsShortcut displays
 * index+1, so toolbar index 0 shows as 1.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class InventoryResourceSlotUI_ShortcutMenu : InventoryResourceSlotUI
{
	[SerializeField] CanvasGroup highlightedMask;
	[SerializeField] List<CanvasGroup> toolbarIndexMasks;
	[SerializeField] List<TextMeshProUGUI> toolbarIndexTexts;


	[MethodImpl( MethodImplOptions.NoInlining )]
	public override void SetSelected( bool selected, bool highlight = false ) => RefreshCG( highlightedMask, highlight );

	[MethodImpl( MethodImplOptions.NoInlining )]
	public override void Set( ResourceInfo info, int quantity, bool grayedOut = false, bool xedOut = false ) {
		// The int -1 selects the toolbar-index overload, which hides the toolbar number.
		Set( info, quantity, grayedOut, -1 );
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void Set( ResourceInfo info, int quantity, bool grayedOut = false, int toolbarIndex = -1 ) {
		base.Set( info, quantity, grayedOut );
		SetAsShortcut(toolbarIndex);
	}
	
	/// <summary>
	/// Writes the number text even for index -1 (as "0"), but the masks hide it whenever the index
	/// is -1.
	/// </summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public void SetAsShortcut( int index = -1 ) {
		
		for ( int i = 0; i < toolbarIndexTexts.Count; i++ ) {
			toolbarIndexTexts[i].text = (index+1).ToString();
		}
		for ( int i = 0; i < toolbarIndexMasks.Count; i++ ) {
			RefreshCG( toolbarIndexMasks[i], index != -1 );
		}
	}

	[MethodImpl( MethodImplOptions.NoInlining )]
	public override void Clear() {
		base.Clear();
	}

	/// <summary>A shortcut menu slot's view as the menu's prefab held it: its highlight mask.</summary>
	[MethodImpl( MethodImplOptions.NoInlining )]
	public static new InventoryResourceSlotUI_ShortcutMenu CreateView( Transform parent, string name ) {
		var slot = UIMenu.CreatePart<InventoryResourceSlotUI_ShortcutMenu>( name, parent );
		slot.highlightedMask = slot.gameObject.AddComponent<CanvasGroup>();
		return slot;
	}
}
