/*
 * Tracks open panels in one static list. Opening and closing are idempotent through isOpen, so
 * each panel appears in the list at most once.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class BasePanelController : MonoBehaviour
{
    public static readonly List<BasePanelController> currentPanels = new List<BasePanelController>();
    public bool isOpen;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OpenPanel()
    {
        if (!isOpen)
        {
            isOpen = true;
            currentPanels.Add(this);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClosePanel()
    {
        if (isOpen)
        {
            isOpen = false;
            currentPanels.Remove(this);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void CloseAllCurrent()
    {
        // Iterating backwards is required because ClosePanel removes the panel from the list being
        // walked.
        for (int i = currentPanels.Count - 1; i >= 0; --i)
        {
            currentPanels[i].ClosePanel();
        }
    }
}
