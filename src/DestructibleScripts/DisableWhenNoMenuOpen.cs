/*
 * Three frames after Start, enables targetBehaviour if a UI menu is open and disables it
 * otherwise; this component sets that state only once.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public class DisableWhenNoMenuOpen : MonoBehaviour
{
    [SerializeField]
    public MonoBehaviour targetBehaviour;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        StartCoroutine(DelayedStart());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator DelayedStart()
    {
        yield return null;
        yield return null;
        yield return null;
        targetBehaviour.enabled = UIMenuManager.isInMenu;
    }
}
