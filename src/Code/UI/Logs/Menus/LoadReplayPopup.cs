/*
 * Lists a save's replays and hands the chosen one back through a delegate. Open stores the save
 * and callback, marks the popup open and rebuilds the list in Test. Each option's click passes its
 * key to ClickReplay, which loads the recorder state, closes the popup and then invokes the
 * delegate. Open and Close both ask MouseInteractionController to recheck inputs after
 * interactability changes.
 */
using System;
using UnityEngine;

public class LoadReplayPopup : MonoBehaviour
{
    [SerializeField]
    public CanvasGroup myCanvasGroup;

    [SerializeField]
    public RectTransform replayListContainer;

    [SerializeField]
    public ReplayOption replayOptionPrefab;

    public bool _open;

    public SaveState.SaveMetadata mySave;
    public LoadReplayPopup.LoadReplayDelegate loadReplay;

    public bool open
    {
        get
        {
            return this._open;
        }
    }

    public void Open(SaveState.SaveMetadata save, LoadReplayPopup.LoadReplayDelegate replayDelegate)
    {
        this.mySave = save;
        this.loadReplay = replayDelegate;
        this._open = true;
        this.Test();
        MouseInteractionController.main.CheckInputs();
    }

    public void Close()
    {
        this._open = false;
        this.myCanvasGroup.interactable = this._open;
        this.myCanvasGroup.blocksRaycasts = this._open;
        MouseInteractionController.main.CheckInputs();
    }

    public void Test()
    {
        // Interactability and raycast blocking follow the open flag.
        this.myCanvasGroup.interactable = this._open;
        this.myCanvasGroup.blocksRaycasts = this._open;
        ReplayOption[] componentsInChildren = this.replayListContainer.GetComponentsInChildren<ReplayOption>();
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            // Destroy is deferred to the end of the frame, so the old options still exist while
            // the new ones are added.
            UnityEngine.Object.Destroy(componentsInChildren[i].gameObject);
        }

        foreach (string text in this.mySave.replays.Keys)
        {
            ReplayOption replayOption = UnityEngine.Object.Instantiate<ReplayOption>(this.replayOptionPrefab, this.replayListContainer);
            replayOption.Set(this.mySave.replays[text]);
            // Each iteration's own text is captured, so every option reports its own replay key.
            replayOption.GetComponent<MouseInteraction>().SetCallback(delegate
            {
                this.ClickReplay(text);
            });
        }
    }

    public void ClickReplay(string replayName)
    {
        InputRecorderState inputRecorderState = this.mySave.LoadObjectFromFile<InputRecorderState>(replayName);
        // The popup closes before the delegate runs, so the callback sees it closed.
        this.Close();
        this.loadReplay(this.mySave, replayName);
    }

    public delegate void LoadReplayDelegate(SaveState.SaveMetadata save, string replayFilename);
}
