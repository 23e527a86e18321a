/*
 * Obsolete UIMenu for picking a hotbar, so the compiler warns wherever the class is used.
 * potentialHotbarIndex holds the candidate hotbar, and Init seeds it from
 * WorldInteractionController.hotbarIndex. Joystick state fields sit beside it.
 */
using Rewired;
using System.Collections.Generic;
using UnityEngine;

[System.Obsolete]
public class HotbarSelectionMenu : UIMenu
{
    [SerializeField] public RectTransform hotbarSelectionParent;
    [Space(10)]
    [SerializeField] public HotbarChoiceUI hotbarPrefab;

    public List<HotbarChoiceUI> hotbars = new List<HotbarChoiceUI>();
    public bool fullSelectMode;
    public bool dpadLifted;
    public int _potentialHotbarIndex;

    public bool joystickPushed;
    public float joystickStartTime;
    public bool joystickUseShortWait;

    /// <summary>
    /// The property passes values straight to the field without clamping, so any int, including a
    /// negative one, is stored as given.
    /// </summary>
    public int potentialHotbarIndex 
    {
        get
        {
            return _potentialHotbarIndex;
        } 

        set
        {
            _potentialHotbarIndex = value;
        } 
    }

    public override void Start()
    {
        // Calling base.Start keeps the UIMenu start-up work that this override would otherwise
        // replace.
        base.Start();
    }

    public void Open(bool allowFullSelectMode = false)
    {
        
    }

    public void Close()
    {
        
    }

    public void Init()
    {
        _potentialHotbarIndex = WorldInteractionController.hotbarIndex;
    }

    public override void ProcessInput()
    {
        
    }

    public void ProcessJoystick()
    {
        
    }

    public override void SoftRefresh()
    {         
        
    }

    public override void OnOpen()
    {
        
    }

    public override void OnClose(bool closeCarouselUI = true)
    {
        
    }
}
