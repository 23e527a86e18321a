/// <summary>
/// A lazily created holder of a separate ContinuousState for prediction; it is not the same object
/// as ContinuousState.instance.
/// </summary>
public class PredictionCaptureManager {
	private static PredictionCaptureManager _instance;

	public static PredictionCaptureManager instance => _instance ??= new PredictionCaptureManager();

	public ContinuousState predictedState = new ContinuousState();
}
