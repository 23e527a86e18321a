/*
 * Tracks which features want the mouse unlocked as a set of flags. The cursor is unlocked and
 * visible while any flag is set, and locked and hidden once every flag is cleared.
 */
using UnityEngine;

public static class GameLayers
{
    public static MouseUnlockFlags mouseUnlockFlags;

    public static void SetMouseState(MouseUnlockFlags flag, bool isActive)
    {
        if (isActive)
            mouseUnlockFlags |= flag;
        else
            mouseUnlockFlags &= ~flag;

        bool unlocked = mouseUnlockFlags != MouseUnlockFlags.None;
        Cursor.lockState = unlocked ? CursorLockMode.None : CursorLockMode.Locked;
        Cursor.visible = unlocked;
    }
}
