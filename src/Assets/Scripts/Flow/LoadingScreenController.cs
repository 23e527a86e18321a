/*
 * Gives lazy access to one loading screen panel. As a BasePanelController, opening or closing it
 * updates the shared open-panel list.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class LoadingScreenController : BasePanelController
{
    public static LoadingScreenController _instance;

    public static LoadingScreenController instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("LoadingScreenController").AddComponent<LoadingScreenController>();
            }
            return _instance;
        }
    }
}
