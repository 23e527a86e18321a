/*
 * Builds a `DisconnectScreen` by hand with a child button container. It checks that the screen
 * takes input and shows the cursor while the container is active, and stops taking input once it
 * is hidden. It also checks that the pause menu's paused state drives
 * `FlowManager.showingPauseMenu` and `isOpen` both ways.
 */
using UnityEngine;
using Xunit;

public class DisconnectScreenTests
{
    [Fact]
    public void DisconnectScreenTakesInputWhileItsButtonsAreShownAndUnpauses()
    {
        EngineLoop.Reset();
        var screen = new GameObject("DisconnectScreen").AddComponent<DisconnectScreen>();
        var container = new GameObject("Buttons").AddComponent<RectTransform>();
        container.SetParent(screen.transform);
        screen.containerForGroupsAndButtons = container;

        screen.SoftRefresh();
        Assert.True(screen.CanProcessInput);
        Assert.True(Cursor.visible);

        // Input is only re-evaluated by `ProcessInput`, so it must run after hiding the container
        // for the flag to change.
        container.gameObject.SetActive(false);
        screen.ProcessInput();
        Assert.False(screen.CanProcessInput);

        MenuManager.Instance.pauseMenu.TriggerPausedState(true);
        Assert.True(FlowManager.showingPauseMenu);
        Assert.True(MenuManager.Instance.pauseMenu.isOpen);
        MenuManager.Instance.pauseMenu.TriggerPausedState(false);
        Assert.False(FlowManager.showingPauseMenu);
        Assert.False(MenuManager.Instance.pauseMenu.isOpen);
    }
}
