/*
 * Named lists of barrier resources, found by name through a static dictionary shared by every
 * caller.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class LockedSlotDescription
{
	public static Dictionary<string, LockedSlotDescription> descriptionsByName = new Dictionary<string, LockedSlotDescription>();

	public string name;

	public List<LockedResourceDescription> barrierResources = new List<LockedResourceDescription>();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool TryGetOneWithName(string name, out LockedSlotDescription description)
	{
		// A missing name gives false and a null description; a null name throws, as
		// Dictionary.TryGetValue does.
		return descriptionsByName.TryGetValue(name, out description);
	}
}
