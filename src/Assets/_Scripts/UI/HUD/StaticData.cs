/*
 * Global static values: a timeout, a maximum delta time step of one third of a second, and a
 * shared set of button sprites.
 */
using UnityEngine;

public static class StaticData
{
    public static float blobberTimeout;
    public static float maximumDeltaTimestep = 1f / 3f;

    public class buttons
    {
        public static buttons instance = new buttons();

        public Sprite buttonHighlighted_Shortcut;
        public Sprite buttonUnselected_Shortcut;
        public Sprite buttonHighlighted_Y;
        public Sprite buttonUnselected_Y;
    }
}
