/*
 * A menu controller, registered in Awake, that refreshes cached save data before it marks the
 * world select window as initialized.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class MainMenuController : MonoBehaviour
{
    public static MainMenuController instance;

    public bool worldSelectWindowInitialized;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        instance = this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitWorldSelectWindow()
    {
        SaveState.HardUpdateCachedSaveData();
        // The flag is set only after the refresh returns, so an exception in the refresh leaves it
        // false.
        worldSelectWindowInitialized = true;
    }
}
