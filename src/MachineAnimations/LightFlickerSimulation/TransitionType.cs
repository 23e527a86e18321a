/*
 * Instant or RampUp; TransitionTypeExtensions.Update shows how each one behaves.
 */
namespace MachineAnimations
{
	public enum TransitionType
	{
		Instant,
		RampUp
	}
}
