/*
 * Second-level schematics category under the SchematicsHeader in filterTag. Its resources are the
 * GameDefines resources whose headerType is this sub-header, sorted by sortPriority and rebuilt by
 * a LINQ query on each access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public class SchematicsSubHeader : UniqueIdScriptableObject, IComparable<SchematicsSubHeader> {
	public string title;
	public SchematicsHeader filterTag;
	public int priority;
	public bool isCraftable;

	public List<ResourceInfo> level2s {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return GameDefines.instance.resources.Where(info => info.headerType == this).OrderBy(info => info.sortPriority).ToList(); }
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
	public int CompareTo(SchematicsSubHeader other) { return default; }
}
