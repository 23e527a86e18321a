/*
 * Turns an unlock's state into a research percentage from 0 to 100.
 */
using UnityEngine;

public static class UnlockManager
{
    public static float GetResearchProgressOnUnlock(Unlock unlock)
    {
        ref TechTreeState.UnlockState state = ref unlock.GetUnlockState();
        if (state.isActive)
            return 100f;
        // A zero requirement avoids dividing by zero. For example, 3 of 4 scans gives 75, and
        // extra scans cap at 100.
        if (state.scansRequired <= 0)
            return 0f;
        return 100f * Mathf.Min(state.scansCompleted, state.scansRequired) / state.scansRequired;
    }
}
