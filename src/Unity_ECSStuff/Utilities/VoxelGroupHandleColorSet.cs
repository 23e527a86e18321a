/*
 * Serializable handle colors for fill, erase, bounds and full bounds, each with an Always variant.
 */
using System;
using UnityEngine;

[Serializable]
public class VoxelGroupHandleColorSet
{
    public Color fillColor;
    public Color fillColorAlways;
    public Color eraseColor;
    public Color eraseColorAlways;
    public Color boundsColor;
    public Color boundsColorAlways;
    public Color fullBoundsColor;
    public Color fullBoundsColorAlways;
}
