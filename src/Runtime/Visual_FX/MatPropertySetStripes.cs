/*
 * Material property set adding a tint color and wear, dirt and scratch amounts.
 */
using UnityEngine;

public class MatPropertySetStripes : MatPropertySet
{
    public Color TintColor;
    public float WearAmount;
    public float DirtAmount;
    public float ScratchesAmount;
}
