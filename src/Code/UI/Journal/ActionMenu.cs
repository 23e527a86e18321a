/*
 * Tracks whether the action menu is open and closes it when the cancel button's name arrives.
 */
using UnityEngine;

public class ActionMenu : MonoBehaviour
{
    public bool isOpen;

    public void OnButton(string button)
    {
        if (button == InputActions.MenuCancel.ToString())
        {
            isOpen = false;
        }
    }
}
