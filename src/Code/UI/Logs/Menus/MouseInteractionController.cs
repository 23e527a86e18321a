/*
 * Lazily created controller that unlocks the cursor whenever CheckInputs finds any LoadReplayPopup
 * in the scene reporting open.
 */
using UnityEngine;

public class MouseInteractionController : MonoBehaviour
{
    public static MouseInteractionController _main;

    public bool popupOpen;

    public static MouseInteractionController main
    {
        get
        {
            if (_main == null)
            {
                _main = new GameObject("MouseInteractionController").AddComponent<MouseInteractionController>();
            }
            return _main;
        }
    }

    public void CheckInputs()
    {
        // Reset on each call so the flag reflects only the popups found this time.
        popupOpen = false;
        // FindObjectsOfType searches the scene on every call and skips inactive objects.
        foreach (LoadReplayPopup popup in FindObjectsOfType<LoadReplayPopup>())
        {
            if (popup.open)
            {
                popupOpen = true;
            }
        }
        if (popupOpen)
        {
            Cursor.lockState = CursorLockMode.None;
        }
    }
}
