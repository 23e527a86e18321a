/*
 * Saves toolbar settings by returning the same object, and loads them by copying the saved fields
 * onto an existing toolbar.
 */
using System.Runtime.CompilerServices;

public static class ToolbarWindow
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static SaveState.ToolbarSettingsData SaveToolbarData(SaveState.ToolbarSettingsData toolbar)
    {
        // Returns the same reference, so later changes to the toolbar also appear in the "saved"
        // data.
        return toolbar;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void LoadToolbarData(SaveState.ToolbarSettingsData toolbar, SaveState.ToolbarSettingsData saved)
    {
        // If either argument is null, the toolbar is left untouched.
        if (toolbar == null || saved == null)
        {
            return;
        }
        toolbar.selectedToolbar = saved.selectedToolbar;
        toolbar.secondaryToolbar = saved.secondaryToolbar;
        toolbar.selectedToolbarSlot = saved.selectedToolbarSlot;
        toolbar.primaryToolbarSelected = saved.primaryToolbarSelected;
        // Each field is assigned directly, so any reference-typed fields end up shared by both
        // objects.
        toolbar.toolbars = saved.toolbars;
        toolbar.stowedItem = saved.stowedItem;
        toolbar.primaryToolbarLocked = saved.primaryToolbarLocked;
        toolbar.secondaryToolbarLocked = saved.secondaryToolbarLocked;
    }
}
