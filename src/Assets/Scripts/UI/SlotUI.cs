/*
 * Shows one save-slot row on top of MouseInteraction. Setup runs once per instance: it stores the
 * slot, positions xfm using defaultXPos, picks the input mode, registers the mouse callbacks, and
 * passes the slot's save timestamp to SetData. ToggleHighlight does nothing until Setup has run,
 * and then swaps the arrow and all colours between normal and highlight sets. Update repaints the
 * mouse/keyboard and controller canvas groups every frame from useController.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class SlotUI : MouseInteraction
{
    public RectTransform xfm;
    [SerializeField] public Image background;
    [SerializeField] public TextMeshProUGUI slotLabel;
    [SerializeField] public TextMeshProUGUI playtimeText;
    [SerializeField] public TextMeshProUGUI saveDateText;
    
    [SerializeField] public GameObject rightArrow;
    
    [SerializeField] public Color labelColor;
    [SerializeField] public Color detailColor;
    [SerializeField] public Color backgroundColor;
    
    [SerializeField] public Color labelHighlightColor;
    [SerializeField] public Color detailHighlightColor;
    [SerializeField] public Color backgroundHighlightColor;

    public int slot;

    [Space(10)] 
    [SerializeField] 
    public List<CanvasGroup> mkbCanvasGroups;
    [SerializeField] 
    public List<CanvasGroup> controllerCanvasGroups;
    
    public float defaultXPos;

    /// <summary>
    /// Guards Setup so that a later call cannot change the slot or the callbacks.
    /// </summary>
    public bool hasSetup;
    
    public bool useController;

    public void ToggleHighlight( bool isOn )
    {
        if ( !hasSetup )
            return;
        
        // Highlighting shows the right arrow and swaps the label, both detail texts and the
        // background to their highlight colours together.
        rightArrow.SetActive( isOn );
        
        slotLabel.color = isOn ? labelHighlightColor : labelColor;
        playtimeText.color = isOn ? detailHighlightColor : detailColor;
        saveDateText.color =  isOn ? detailHighlightColor : detailColor;
        background.color = isOn ? backgroundHighlightColor : backgroundColor;
    }
    
    public void Setup( int slot, bool isMKB, Action mouseEnterCallback = null, Action mouseExitCallback = null, Action onClickCallback = null, Action deleteSaveCB = null, Action rightClickCB = null)
    {
        if ( hasSetup )
            return;
        
        hasSetup = true;
        
        this.slot = slot;
        
        xfm.localPosition = xfm.localPosition.SetAxis( defaultXPos, FaceAxis.Z );

        ToggleMKBController( isMKB );
        
        SetCallbacks(mouseEnterCallback, mouseExitCallback, onClickCallback, rightClickCB);
        
        // The row index is zero-based but the save lookup is one-based, so row 0 reads slot 1.
        var data = SaveState.GetSlotTimestamp( slot + 1 );
        
        SetData( data );
    }
    
    public void ToggleMKBController( bool isController )
    {
        // Setup passes isMKB here, so true gives useController false and the mouse/keyboard groups
        // are shown.
        useController = !isController;
    }

    public void Update()
    {
        // Alphas are rewritten every frame, so any value set elsewhere is overwritten on the next
        // Update.
        foreach ( var cg in mkbCanvasGroups )
        {
            cg.alpha = useController ? 0 : 1;
        }
        
        foreach ( var cg in controllerCanvasGroups )
        {
            cg.alpha = useController ? 1 : 0;
        }
    }
}
