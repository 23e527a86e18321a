/// <summary>
/// Three states for a port: available, in use or disabled.
/// </summary>
public enum HVCPortStatus
{
	Available,
	InUse,
	Disabled
}
