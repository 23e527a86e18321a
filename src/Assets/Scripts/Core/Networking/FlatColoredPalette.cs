/*
 * Three character colors; a default instance has all of them transparent black.
 */
using UnityEngine;

public struct FlatColoredPalette
{
    public Color skin;
    public Color shirt;
    public Color pants;
}
