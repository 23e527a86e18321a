using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class SchematicsSubHeader : UniqueIdScriptableObject, IComparable<SchematicsSubHeader> {
	public string title;
	public SchematicsHeader filterTag;
	public int priority;
	public bool isCraftable;

    [MethodImpl(MethodImplOptions.NoInlining)]
	public int CompareTo(SchematicsSubHeader other) { return default; }
}
