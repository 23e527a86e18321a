/*
 * Asset holding loose sprites alongside a Texture2DArray sheet and an integer resolution.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "SpriteArray_", menuName = "Sprites/Sprite Array")]
public class SpriteArray : ScriptableObject
{
    public Sprite[] sprites;

    public Texture2DArray textureArraySheet;

    public int resolution;
}
