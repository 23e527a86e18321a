/// <summary>
/// Enum with a single member, _COUNT, whose value is zero.
/// </summary>
public enum MachineUsageInfoType
{
	_COUNT
}
