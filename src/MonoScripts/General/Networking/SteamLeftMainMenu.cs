/*
 * Lazily created singleton whose OnLeft handler clears Block_Menu.mainMenuActive to mark the main
 * menu as no longer active. Only the getter assigns the instance; there is no Awake.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class SteamLeftMainMenu : MonoBehaviour
{
    private static SteamLeftMainMenu _instance;

    public static SteamLeftMainMenu instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject(nameof(SteamLeftMainMenu)).AddComponent<SteamLeftMainMenu>();
            }
            return _instance;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnLeft()
    {
        Block_Menu.mainMenuActive = false;
    }
}
