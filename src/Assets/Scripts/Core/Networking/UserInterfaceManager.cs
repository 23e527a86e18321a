/*
 * Lazily created singleton holding the current UI mode as an int, starting at PLAY_MODE. SetUIMode
 * stores any value without checking it against the two constants.
 */
using UnityEngine;

public class UserInterfaceManager : MonoBehaviour
{
    public const int PLAY_MODE = 0;
    public const int WORLD_MODE = 1;

    public static UserInterfaceManager instanceRef;
    public static UserInterfaceManager _instance
    {
        get
        {
            if (instanceRef == null)
            {
                instanceRef = new GameObject("UserInterfaceManager").AddComponent<UserInterfaceManager>();
            }
            return instanceRef;
        }
    }

    public int uiMode = PLAY_MODE;

    public void SetUIMode(int mode)
    {
        uiMode = mode;
    }
}
