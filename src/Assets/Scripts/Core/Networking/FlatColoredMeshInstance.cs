/*
 * Writes a palette's three colors into a skinned mesh's material. Reading material gives that
 * renderer its own instance, so other renderers keep their colors.
 */
using UnityEngine;

public static class FlatColoredMeshInstance
{
    public static void recolorSkinnedMesh(FlatColoredPalette palette, SkinnedMeshRenderer mesh)
    {
        Material material = mesh.material;
        material.SetColor("_SkinColor", palette.skin);
        material.SetColor("_ShirtColor", palette.shirt);
        material.SetColor("_PantsColor", palette.pants);
    }
}
