/*
 * Holds a static player colour, which starts as opaque white.
 */
using UnityEngine;

public static class GameManagerScript
{
    public static class PlayerColourScript
    {
        public static Color32 playerColour = new Color32(255, 255, 255, 255);
    }
}
