/// <summary>
/// The two power states of a machine: unpowered or powered.
/// </summary>
public enum MachinePowerState {
	Unpowered,
	Powered
}
