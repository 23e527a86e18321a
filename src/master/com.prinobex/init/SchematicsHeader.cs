/*
 * Top-level schematics category. Its sub-headers come from GameDefines, filtered on filterTag and
 * sorted by priority. A coordinate whose y picks a sub-header and whose x picks a resource inside
 * it maps to a flat index or to that resource.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public class SchematicsHeader : UniqueIdScriptableObject {
	public string title;
	public int order;

	public List<SchematicsSubHeader> level1s {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return GameDefines.instance.schematicsSubHeaderEntries.Where(header => header.filterTag == this).OrderBy(header => header.priority).ToList(); }
	}

	public int wideness {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return level1s.Select(header => header.level2s.Count).DefaultIfEmpty(0).Max(); }
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int inventoryIndexAtCoord(Vector2Int coords) {
		List<SchematicsSubHeader> headers = level1s;
		int index = 0;
		// Sums the sizes of the rows above y: rows of 3 and 5 with coords (2, 2) give 10. x is not
		// range-checked here, unlike in GetInfoAtCoord.
		for (int i = 0; i < coords.y && i < headers.Count; i++)
			index += headers[i].level2s.Count;
		return index + coords.x;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ResourceInfo GetInfoAtCoord(Vector2Int coords) {
		List<SchematicsSubHeader> headers = level1s;
		if (coords.y < 0 || coords.y >= headers.Count) return null;
		List<ResourceInfo> infos = headers[coords.y].level2s;
		return coords.x >= 0 && coords.x < infos.Count ? infos[coords.x] : null;
	}
}
