/*
 * Extension helpers for showing or hiding CanvasGroups, finding the GameSettingUI bound to a
 * settings option, and checking a resolution against the settings menu minimum.
 */
using System.Collections.Generic;
using UnityEngine;

public static class RFExtensions
{
    public static void SetCGVisibility(this CanvasGroup cg, bool visible, bool? recursive = null, float alpha = 1)
    {
        cg.alpha = visible ? alpha : 0;
        cg.interactable = visible;
        cg.blocksRaycasts = visible;
        // Only true recurses. Children get false, so each nested group, inactive ones included, is
        // set once by this loop.
        if (recursive == true)
        {
            foreach (var child in cg.GetComponentsInChildren<CanvasGroup>(true))
            {
                if (child != cg)
                    child.SetCGVisibility(visible, false, alpha);
            }
        }
    }

    public static GameSettingUI GetComponentFromElement(this List<CanvasGroup> groups, SettingsOptions option, IEqualityComparer<SettingsOptions> comparer)
    {
        foreach (var group in groups)
        {
            // Null or destroyed groups are skipped, and only the first GameSettingUI under each
            // group is compared.
            var ui = group ? group.GetComponentInChildren<GameSettingUI>(true) : null;
            if (ui != null && comparer.Equals(ui.setting, option))
                return ui;
        }
        return null;
    }

    public static bool IsValid(this Resolution resolution)
    {
        var min = SettingsMenu.Instance().minResolution;
        // Both sides must meet the minimum: with a 1280x720 minimum, 1280x600 fails.
        return resolution.width >= min.x && resolution.height >= min.y;
    }
}
