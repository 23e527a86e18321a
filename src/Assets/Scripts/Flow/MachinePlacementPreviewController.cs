/*
 * Gives lazy access to one MachinePlacementPreviewController scene object. The object is created
 * on first use or after the previous one was destroyed.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public class MachinePlacementPreviewController : MonoBehaviour
{
    public static MachinePlacementPreviewController _instance;

    public static MachinePlacementPreviewController instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("MachinePlacementPreviewController").AddComponent<MachinePlacementPreviewController>();
            }
            return _instance;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator SetupPreviewers()
    {
        yield break;
    }
}
