/*
 * Caches the "ZoneBuild" layer index; NameToLayer gives -1 when no such layer exists.
 */
using UnityEngine;

public static class BuildingData
{
  public static readonly int ZONE_BUILD_LAYER = LayerMask.NameToLayer("ZoneBuild");
}
