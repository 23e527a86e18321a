/*
 * Grid of resource slots for choosing a hotkey. A selected cell coordinate and joystick repeat
 * settings drive it, and selectedInfoText shows the current choice.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Rewired;

public class HotkeySelectionUI : MonoBehaviour
{
    public List<ResourceSlotUI> slots;
    [SerializeField] public TextMeshProUGUI selectedInfoText;

    public Vector2Int selectedCoords;
    public bool isOpen;
    /// <summary>
    /// The default grid is 10 along x by 5 along y, which is 50 cells, so slots should hold that
    /// many entries.
    /// </summary>
    public Vector2Int tableDimensions = new Vector2Int(10, 5);

    /// <summary>
    /// Stick deflection is compared against 0.5 by default; joystickLongWait (0.5) and
    /// joystickShortWait (0.1) are kept alongside as the two repeat waits.
    /// </summary>
    public float joystickThreshold = 0.5f;

    public bool joystickPushed;
    public float joystickStartTime;

    public float joystickLongWait = 0.5f;
    public float joystickShortWait = 0.1f;
    public bool joystickUseShortWait;

    public bool firstFrameOpen;
    public int selectedIndex { get; }
    public ResourceInfo selectedInfo { get; }

    public void Start()
    {
        
    }

    public void LateUpdate()
    {
      
    }

    public void ProcessInput()
    {
        
    }

    public void ProcessJoystick()
    {
        
    }

    public void Reset()
    {
        
    }

    public void Refresh()
    {
        
    }

    public void Clear()
    {
      
    }

    public void Set()
    {
        
    }

    public void Open()
    {
        
    }

    public void Close()
    {
        
    }
}
