/*
 * Forwards Unity pointer events on a UI element to assignable callbacks. Enter, exit, down, up,
 * and left or right clicks each invoke their own multicast delegate. Enter and exit also report
 * through onMouseOver, and clicks also report through the onClick UnityEvent, with true for left
 * and false for right. Handlers are added with SetCallbacks or SetCallback and cleared per type
 * with RemoveCallback; an arbitrary data object and a tooltip string ride along for other code.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.Events;

public class MouseInteraction : MonoBehaviour,
                                IPointerEnterHandler,
                                IPointerExitHandler,
                                IPointerClickHandler,
                                IPointerDownHandler,
                                IPointerUpHandler
{
    public System.Action mouseEnterCallback;
    public System.Action mouseExitCallback;
    public System.Action mouseLeftClickCallback;
    public System.Action mouseRightClickCallback;
    public System.Action mouseDownCallback;
    public System.Action mouseUpCallback;
    public System.Action<bool> onMouseOver;
    public UnityEvent<bool> onClick = new UnityEvent<bool>();
    public bool _isMouseOver;
    public object data;
    public string tooltip;

    /// <summary>
    /// Each non-null argument is appended to its delegate, so passing the same handler twice makes
    /// it run twice per event.
    /// </summary>
    public void SetCallbacks(System.Action mouseEnterCB = null,
                                System.Action mouseExitCB = null,
                                System.Action mouseLeftClickCB = null,
                                System.Action mouseRightClickCB = null,
                                System.Action mouseDownCB = null,
                                System.Action mouseUpCB = null)
    {
        if (mouseEnterCB != null)
            mouseEnterCallback += mouseEnterCB;

        if (mouseExitCB != null)
            mouseExitCallback += mouseExitCB;

        if (mouseLeftClickCB != null)
            mouseLeftClickCallback += mouseLeftClickCB;

        if (mouseRightClickCB != null)
            mouseRightClickCallback += mouseRightClickCB;

        if (mouseDownCB != null)
            mouseDownCallback += mouseDownCB;

        if (mouseUpCB != null)
            mouseUpCallback += mouseUpCB;
    }

    /// <summary>
    /// Only the left-click, enter and exit types are handled; any other type leaves every delegate
    /// unchanged.
    /// </summary>
    public void SetCallback(System.Action callback, MouseInteractionType type = MouseInteractionType.OnLEFTCLICK)
    {
        switch (type)
        {
            case MouseInteractionType.OnLEFTCLICK:
                mouseLeftClickCallback += callback;
                break;

            case MouseInteractionType.OnPointerEnter:
                mouseEnterCallback += callback;
                break;

            case MouseInteractionType.OnPointerExit:
                mouseExitCallback += callback;
                break;
        }
    }

    /// <summary>
    /// Drops every handler of that type at once, including ones added through SetCallbacks;
    /// onMouseOver and onClick are left alone.
    /// </summary>
    public void RemoveCallback(MouseInteractionType type)
    {
        switch (type)
        {
            case MouseInteractionType.OnLEFTCLICK:
                mouseLeftClickCallback = null;
                break;

            case MouseInteractionType.OnPointerEnter:
                mouseEnterCallback = null;
                break;

            case MouseInteractionType.OnPointerExit:
                mouseExitCallback = null;
                break;
        }
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        _isMouseOver = true;
        mouseEnterCallback?.Invoke();
        onMouseOver?.Invoke(true);
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        _isMouseOver = false;
        mouseExitCallback?.Invoke();
        onMouseOver?.Invoke(false);
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        // A middle click matches neither case and invokes nothing.
        switch (eventData.button)
        {
            case PointerEventData.InputButton.Left:
                mouseLeftClickCallback?.Invoke();
                onClick.Invoke(true);
                break;

            case PointerEventData.InputButton.Right:
                mouseRightClickCallback?.Invoke();
                onClick.Invoke(false);
                break;
        }

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        mouseDownCallback?.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        mouseUpCallback?.Invoke();
    }

    public void SetTooltip(string text)
    {
        tooltip = text;
    }

    /// <summary>
    /// Because this uses `as`, stored data of a different type returns null instead of throwing.
    /// </summary>
    public T GetData<T>() where T : class
    {
        return data as T;
    }

    public void SetData<T>(T newData) where T : class
    {
        data = newData;
    }

    /// <summary>
    /// Replaces the left-click handlers rather than adding to them: earlier ones are removed first,
    /// and the new one is attached only when isEnabled is true.
    /// </summary>
    public static void CheckMouseIntersect(MouseInteraction target, bool isEnabled, System.Action onClick)
    {
        target.enabled = isEnabled;
        target.RemoveCallback(MouseInteractionType.OnLEFTCLICK);
        if (isEnabled)
            target.SetCallback(onClick, MouseInteractionType.OnLEFTCLICK);
    }
}
