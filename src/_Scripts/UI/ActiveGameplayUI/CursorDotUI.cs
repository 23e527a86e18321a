/*
 * Declares the cursor modes as an enum and keeps one serialized CanvasGroup per mode. It also
 * stores highlighted and unhighlighted alpha values, a highlight flag and the current mode, and
 * declares no methods.
 */
using UnityEngine;

public class CursorDotUI : MonoBehaviour {
    /// <summary>
    /// The thirteen values pair by name with the thirteen CanvasGroup fields below. Default is
    /// value 0, so an unassigned _cursorSetting reads as Default.
    /// </summary>
    public enum CursorSetting {
        Default,
        Mine,
        CantMine,
        Harvest,
        Pickup,
        Build,
        CantBuild,
        OutOfInventory,
        Restricted,
        Deconstruct,
        Inspect,
        Interact,
        Scan
    }

    [SerializeField]
    public CanvasGroup defaultCursor;

    [SerializeField]
    public CanvasGroup mineCursor;

    [SerializeField]
    public CanvasGroup cantMineCursor;

    [SerializeField]
    public CanvasGroup harvestCursor;

    [SerializeField]
    public CanvasGroup pickupCursor;

    [SerializeField]
    public CanvasGroup buildCursor;

    [SerializeField]
    public CanvasGroup cantBuildCursor;

    [SerializeField]
    public CanvasGroup outOfInventoryCursor;

    [SerializeField]
    public CanvasGroup restrictedCursor;

    [SerializeField]
    public CanvasGroup deconstructCursor;

    [SerializeField]
    public CanvasGroup inspectCursor;

    [SerializeField]
    public CanvasGroup interactCursor;

    [SerializeField]
    public CanvasGroup scanCursor;

    [SerializeField]
    [Space(10f)]
    public float unhighlightedAlpha;

    [SerializeField]
    public float highlightedAlpha;

    public bool isHighlighted;

    public CursorSetting _cursorSetting;
}
