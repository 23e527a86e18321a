/*
 * Holds an id and a list of other swap infos it depends on.
 */
using System.Collections.Generic;

public class InstanceSwapInfo
{
    public uint id;
    public List<InstanceSwapInfo> dependency = new List<InstanceSwapInfo>();
}
