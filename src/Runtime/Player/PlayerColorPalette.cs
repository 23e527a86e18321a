/*
 * Asset holding six named player colors, created from the Player asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Player Color Palette_", menuName = "Player")]
public class PlayerColorPalette : ScriptableObject
{
    public Color gloveColor;
    public Color blastShieldColor;
    public Color suitColor;
    public Color stripeColor1;
    public Color stripeColor2;
    public Color accessoryColor;
}
