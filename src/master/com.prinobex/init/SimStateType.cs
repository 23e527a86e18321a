/// <summary>
/// Picks between the continuous and the predicted simulation state.
/// </summary>
public enum SimStateType {
	Continuous,
	Predicted
}
