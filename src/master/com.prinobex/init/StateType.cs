/// <summary>
/// A static selector for which simulation state is current; it starts at Continuous.
/// </summary>
public static class StateType {
	public static SimStateType Current = SimStateType.Continuous;
}
