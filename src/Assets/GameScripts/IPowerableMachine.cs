/// <summary>
/// An interface with no members, serving only as a type tag.
/// </summary>
public interface IPowerableMachine
{
}
