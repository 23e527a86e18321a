/*
 * A lazily created singleton that counts gates in progress. RegisterToGate adds one.
 * UnregisterToGate subtracts one but never goes below zero, so an extra unregister at zero leaves
 * the count at zero rather than -1. Unbalanced register and unregister calls can therefore hide a
 * miscount instead of showing a negative value.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class StatPanelHandler : MonoBehaviour
{
    public static StatPanelHandler _main;

    public int gatesInProgress;

    public static StatPanelHandler main
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_main == null)
            {
                _main = new GameObject("StatPanelHandler").AddComponent<StatPanelHandler>();
            }
            return _main;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterToGate()
    {
        ++this.gatesInProgress;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UnregisterToGate()
    {
        this.gatesInProgress = Mathf.Max(0, this.gatesInProgress - 1);
    }
}
