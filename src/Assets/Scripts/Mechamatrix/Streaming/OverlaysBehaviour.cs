/// <summary>
/// Chooses between the default overlays and disabling the summary overlays.
/// </summary>
public enum OverlaysBehaviour {
    Default,
    DisableSummaryOverlays
}
