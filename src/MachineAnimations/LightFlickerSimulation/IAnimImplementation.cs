/*
 * Interface declaring no members, in the MachineAnimations namespace.
 */
namespace MachineAnimations
{
	public interface IAnimImplementation
	{
	}
}
