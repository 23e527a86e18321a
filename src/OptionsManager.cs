using System;

/// <summary>
/// Exposes a static event for resolution scale changes.
/// </summary>
public static class OptionsManager {
	public static event Action onResolutionScaleChanged;
}
