/*
 * Shows a disconnect menu with a main menu button and a retry button. Start wires the main menu
 * button to BackToMainMenu; Reconnect greys out the retry button and a coroutine makes it usable
 * again after TimeoutSeconds; BackToMainMenu opens the main menu, lifts the pause and closes this
 * screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DisconnectScreen : UIMenu
{
    /// <summary>
    /// Delay in seconds before the retry button can be pressed again after each Reconnect call.
    /// </summary>
    public float TimeoutSeconds = 3.0f;
    [SerializeField] public Button retryButton;
    [SerializeField] public Button mainMenuButton;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void Start()
    {
        // Clearing runtime listeners first keeps BackToMainMenu from being added a second time if
        // Start runs again.
        mainMenuButton.onClick.RemoveAllListeners();
        mainMenuButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.BackToMainMenu));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Reconnect() {
        retryButton.interactable = false;
        // Each call starts its own timer, so after repeated calls the button becomes usable when
        // the first timer ends.
        StartCoroutine(ReconnectTimeout());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void SoftRefresh()
    {
        base.ClearGridState();
        RefreshCursor(true);

        // Input handling follows whether the container of groups and buttons is active in the
        // hierarchy, and the cursor state is set from the same flag.
        CanProcessInput = containerForGroupsAndButtons.gameObject.activeInHierarchy;
        ChangeCursorState(false, false, CanProcessInput, true);
    }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void ProcessInput()
    {
        RefreshMenu();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IEnumerator ReconnectTimeout() {
        yield return new WaitForSeconds(TimeoutSeconds);
        retryButton.interactable = true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnOpen()
    {
        base.OnOpen();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnClose(bool closeCarouselUI = true)
    {
        base.OnClose();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void BackToMainMenu()
    {
        // The main menu opens before this screen closes, and the pause is lifted in between.
        MenuManager.Instance.mainMenu.Open(true);
        MenuManager.Instance.pauseMenu.TriggerPausedState(false);
        this.OnClose(true);
    }
}
