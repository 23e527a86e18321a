/*
 * Toolbar tutorial conditions that read counters and the current selection from the player's
 * toolbar UI. The navigation conditions pass once a vertical or horizontal navigation count
 * reaches its threshold. The info condition passes when the toolbar's selected info equals the
 * serialized ResourceInfo. None of them reset what they read, and Progress is only 0 or 1 even
 * though the bar is shown.
 */
using System.Collections.Generic;
using UnityEngine;

using NaughtyAttributes;

// ---------------------------------------------------------------------------------------------------------------------
// Content     : Trigger conditions relating to toolbar tutorials.
// ---------------------------------------------------------------------------------------------------------------------

[System.Serializable]
public class OnNavigateVerticalInToolbar : ProgressionCondition
{
    public override string name => "On Navigate Vertical In Toolbar";

    // ---------------------------------------------------------------------------------------------------
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // At least 2 vertical navigations are needed; exactly 2 already passes, unlike the strict
        // > used by the movement conditions.
        return Player.instance.toolbar.ui.totalNavigationsVertical >= 2;
    }

    public override bool showProgressBar => true;

    // ---------------------------------------------------------------------------------------------------
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return (Player.instance.toolbar.ui.totalNavigationsVertical >= 2) ? 1.0f : 0.0f;
    }
}

[System.Serializable]
public class OnNavigateHorizontalInToolbar : ProgressionCondition
{
    public override string name => "On Navigate Horizontal In Toolbar";

    // ---------------------------------------------------------------------------------------------------
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Needs 6 or more horizontal navigations; Progress jumps from 0 to 1 at that point instead
        // of counting up in sixths.
        return Player.instance.toolbar.ui.totalNavigationsHorizontal >= 6;
    }

    public override bool showProgressBar => true;

    // ---------------------------------------------------------------------------------------------------
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return (Player.instance.toolbar.ui.totalNavigationsHorizontal >= 6) ? 1.0f : 0.0f;
    }
}

[System.Serializable]
public class OnSelectInfoInToolbar : ProgressionCondition
{
    public override string name => "On Select Info In Toolbar";

    [SerializeField] public ResourceInfo info;

    // ---------------------------------------------------------------------------------------------------
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        var toolbar = Player.instance.toolbar.ui;
        // If info is left unassigned, this is true whenever totalSelectedInfo is null.
        return (toolbar.totalSelectedInfo == info) ||
            (toolbar.totalSelectedInfo == info);
    }

    public override bool showProgressBar => true;

    // ---------------------------------------------------------------------------------------------------
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        var toolbar = Player.instance.toolbar.ui;
        return ((toolbar.totalSelectedInfo == info) ||
            (toolbar.totalSelectedInfo == info))
                ? 1.0f : 0.0f;
    }
}
