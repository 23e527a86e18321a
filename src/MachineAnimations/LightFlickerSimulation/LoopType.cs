/*
 * Two loop modes for machine animations: Infinite or Once.
 */
namespace MachineAnimations
{
	public enum LoopType
	{
		Infinite,
		Once
	}
}
