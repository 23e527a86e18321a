using UnityEngine;

[System.Serializable]
public struct HighVoltageCableInstance : IMachineInstance<HighVoltageCableInstance, HighVoltageCableDefinition>, IMachineInstance<HighVoltageCableInstance>, IUntypedMachineInstance
{
	public GridInfo gridInfo;
	public PowerInfo powerInfo;
	public CommonMachineInfo commonInfo;
	public HighVoltageCableDefinition _myDef;
	public float distance;
	public HVCPortConnection startConn;
	public HVCPortConnection endConn;
	public bool hasStartSplitter;
	public HvcSplitterData startSplitter;
	public bool hasEndSplitter;
	public HvcSplitterData endSplitter;
	[System.NonSerialized]
	public static System.Collections.Generic.List<Vector3Int> _cachedCoordList;
	[System.NonSerialized]
	public static System.Collections.Generic.List<int> _cachedConnsList;
}
