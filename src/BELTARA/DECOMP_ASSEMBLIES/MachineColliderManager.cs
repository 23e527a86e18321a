/// <summary>
/// Container for a ColliderType enum, which declares no members.
/// </summary>
public class MachineColliderManager
{
	public enum ColliderType
	{
	}
}
