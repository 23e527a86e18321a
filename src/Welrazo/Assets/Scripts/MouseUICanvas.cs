/*
 * Keeps a software cursor that follows the mouse in LateUpdate and shows what the pointer carries,
 * either a held resource stack or a toolbar item, chosen by cursorMode. The two Set methods only
 * store a value and switch the mode. Refresh pushes both stored values into their slot widgets and
 * shows the cursor only while a menu is open. The hardware cursor is hidden in Start, and Refresh
 * also runs whenever the active controller changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MouseUICanvas : MonoBehaviour
{
    public enum CursorMode { MOUSE_STACK, TOOLBAR_BUFFER, NONE };

    [Serializable]
    public class CursorData
    {
        public Texture2D texture;
        public Vector2 hotspot;
    }

    [SerializeField] public Canvas myCanvas;
    [SerializeField] public GraphicRaycaster myRaycaster;
    [SerializeField] public RectTransform canvas;
    [SerializeField] public RectTransform topLevelRect;

    [Header("Cursor Visuals")]
    [SerializeField] public RectTransform cursor;

    [Space(10)]
    [SerializeField] public InventoryResourceSlotUI mouseStack;
    [Space(10)]
    [SerializeField] public ToolbarSlotUI toolbarBuffer;

    [SerializeField] public CursorData cursorData;
    public CursorMode cursorMode;

    public ResourceStack _heldStack;
    public ResourceInfo _toolbarBuffer;

    /// <summary>
    /// True only in MOUSE_STACK mode with a non-empty stack; a stack left in _heldStack after
    /// switching to TOOLBAR_BUFFER doesn't count.
    /// </summary>
    public bool isHoldingStack => cursorMode == CursorMode.MOUSE_STACK && !_heldStack.isEmpty;

    #region Cursor Controls

    public void Refresh(bool hardRefresh = false)
    {
        mouseStack.SetSlot(_heldStack);
        toolbarBuffer.Set(_toolbarBuffer, -1, false);

        cursor.gameObject.SetActive(UIMenuManager.isInMenu);
    }

    public void SetCursorToNull()
    {
        cursor.GetComponent<RawImage>().texture = null;
    }

    public void SetCursorToolbarBuffer(ResourceInfo toolbarBuffer)
    {
        _toolbarBuffer = toolbarBuffer;
        cursorMode = CursorMode.TOOLBAR_BUFFER;
    }

    public void SetCursorResourceStack(in ResourceStack mouseStack)
    {
        _heldStack = mouseStack;
        cursorMode = CursorMode.MOUSE_STACK;
    }
    #endregion
    
    #region Unity Methods
    public void Start()
    {
        Cursor.visible = false;

        // Subscribed here and removed in OnDestroy, so a destroyed canvas stops being refreshed on
        // controller changes.
        InputHandler.instance.ActiveControllerChanged += HandleControllerChanged;
    }

    public void OnDestroy()
    {
        InputHandler.instance.ActiveControllerChanged -= HandleControllerChanged;
    }

    public void HandleControllerChanged()
    {
        Refresh();
    }

    public void LateUpdate()
    {
        cursor.position = Input.mousePosition;
    }
    #endregion
}
