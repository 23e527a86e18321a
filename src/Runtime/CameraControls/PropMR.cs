/*
 * SetHidden stores the flag and toggles renderers on this object and its active children;
 * renderers under inactive children are skipped.
 */
using UnityEngine;

public class PropMR : MonoBehaviour {
    public bool hidden;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetHidden(bool isHidden) {
        hidden = isHidden;
        foreach(Renderer r in GetComponentsInChildren<Renderer>()) {
            r.enabled = !isHidden;
        }
    }
}
