using System.Collections.Generic;

/// <summary>
/// Global map from machine usage info types to their index numbers.
/// </summary>
public class PowerUsageInfoManager
{
	public static PowerUsageInfoManager instance = new PowerUsageInfoManager();

	public Dictionary<MachineUsageInfoType, int> typesToIndeces = new Dictionary<MachineUsageInfoType, int>();
}
