/*
 * Filters resource ids by set membership, and an empty set accepts every id.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class ResourceMask
{
	public HashSet<int> resources = new HashSet<int>();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool HasResource(int resId)
	{
		return resources.Count == 0 || resources.Contains(resId);
	}
}
