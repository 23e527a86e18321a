/*
 * Serializable pairing of a display name with a sprite.
 */
using System;
using UnityEngine;

[Serializable]
public class NamedSprite
{
    public string displayName;
    public Sprite sprite;
}
