/*
 * Global pool that hands out the first free entry for a mesh id, or appends a new one whose Id is
 * its list index.
 */
using System.Collections.Generic;

public class ResourcePool
{
  public static readonly List<ResourcePool> all = new List<ResourcePool>();

  public int Id;
  public int meshId;
  public bool inUse;

  public static ResourcePool Grab(int meshId)
  {
    var entry = all.Find(p => !p.inUse && p.meshId == meshId);
    if (entry == null)
    {
      entry = new ResourcePool { Id = all.Count, meshId = meshId };
      all.Add(entry);
    }
    // Marked in use so the next Grab for the same mesh skips it.
    entry.inUse = true;
    return entry;
  }
}
