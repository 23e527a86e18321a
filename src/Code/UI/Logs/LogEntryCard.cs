/*
 * A card for one log entry. It shows a timestamp, a playback button, a collapse arrow, one
 * transcript card per narrative entry and one name card per distinct speaker, drawn from two pools
 * created in Awake. Refresh clears and redraws both lists, stacking cards downward with decreasing
 * offsets, then SetHeight sizes the card: only the speaker group when collapsed, speaker plus
 * transcript groups otherwise. Playback uses the first DialogueEntryPopupUI found in the scene.
 * Starting playback refreshes every active entry card so their icons update.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class LogEntryCard : CardUI<LogUI.LogEntryInfo>
{
    [SerializeField]
    public TextMeshProUGUI timestamp;

    [SerializeField]
    public LogEntryPlaybackButton playbackButton;

    [Header("Transform Settings")]
    [SerializeField]
    public RectTransform xfm;

    [SerializeField]
    public float cardHeight;

    [SerializeField]
    public float speakerCardHeight;

    [SerializeField]
    public float transcriptSpacing;

    [Header("Collapsability")]
    [SerializeField]
    public MouseInteraction expandCollapseButton;

    [SerializeField]
    public TextMeshProUGUI expandCollapseButtonText;

    [Header("State Notifiers")]
    [SerializeField]
    public CanvasGroup newGroup;

    [SerializeField]
    public CanvasGroup selectedCG;

    [SerializeField]
    public CanvasGroup hoveredCG;

    [Header("Prefabs")]
    [SerializeField]
    public LogEntrySpeakerNameCard speakerCardPrefab;

    [SerializeField]
    public LogEntryTranscriptCard transcriptCardPrefab;

    [SerializeField]
    public RectTransform speakerContainer;

    [SerializeField]
    public RectTransform transcriptContainer;

    public CardUIPool<LogEntrySpeakerNameCard, SpeakerInfo> speakerCardPool;

    public CardUIPool<LogEntryTranscriptCard, NarrativeEntryData> transcriptCardPool;

    public LogUI.LogEntryInfo currentLogEntryInfo;

    public float speakerOffsetY;

    public float transcriptOffsetY;

    /// <summary>
    /// Created anew in Set before Refresh, because Refresh clears it.
    /// </summary>
    public List<LogEntryTranscriptCard> currentTranscriptCards;

    public LogUI menu
    {
        get
        {
            return base.GetComponentInParent<LogUI>();
        }
    }

    public RectTransform rect
    {
        get
        {
            return this.xfm;
        }
    }

    public void Awake()
    {
        // The pools need the prefab and container fields assigned before Awake runs.
        this.speakerCardPool = new CardUIPool<LogEntrySpeakerNameCard, SpeakerInfo>(this.speakerCardPrefab, this.speakerContainer);
        this.transcriptCardPool = new CardUIPool<LogEntryTranscriptCard, NarrativeEntryData>(this.transcriptCardPrefab, this.transcriptContainer);
    }

    public override void Set(LogUI.LogEntryInfo info)
    {
        this.currentTranscriptCards = new List<LogEntryTranscriptCard>();
        this.currentLogEntryInfo = info;
        this.Refresh(true, this.menu.newFlagEntries.Contains(info.id));

        expandCollapseButton.SetCallback(MouseClickExpand);
        GetComponent<MouseInteraction>().SetCallback(MouseClick);
        GetComponent<MouseInteraction>().SetCallback(MouseHover, MouseInteractionType.OnPointerEnter);
        GetComponent<MouseInteraction>().SetCallback(ExitMouseHover, MouseInteractionType.OnPointerExit);
    }

    public void Refresh(bool hardRefresh, bool showNewFlag)
    {
        LogUI menu = this.menu;
        this.timestamp.text = this.currentLogEntryInfo.gameTime;
        // Shows the play icon when this entry is neither playing nor queued.
        this.playbackButton.Set(IsPlaying() == false);

        // Entries with no narrative entry have no playback button.
        this.playbackButton.gameObject.SetActive(this.currentLogEntryInfo.narrativeEntry != null);

        this.expandCollapseButtonText.text = (menu.CardCollapsed(this.currentLogEntryInfo) ? " \u25bc" : " \u25b2");
        this.newGroup.alpha = (showNewFlag ? 1f : 0f);

        this.transcriptOffsetY = 0f;
        this.transcriptCardPool.HardClearCards();
        this.currentTranscriptCards.Clear();
        int num = 0;
        Debug.Log("THIS LOG ENTRY HAS");
        Debug.Log("SPEAKERS " + this.currentLogEntryInfo.entries.Count);
        Debug.Log("TRANSCRIPTS " + this.currentTranscriptCards.Count);
        foreach (NarrativeEntryData entry in this.currentLogEntryInfo.entries)
        {
            LogEntryTranscriptCard logEntryTranscriptCard = this.transcriptCardPool.Request();
            this.currentTranscriptCards.Add(logEntryTranscriptCard);

            logEntryTranscriptCard.Set(entry);
            logEntryTranscriptCard.SetOffset(this.transcriptOffsetY);
            // When the entry is collapsed, each transcript card is deactivated. Otherwise it is
            // sized to cardHeight, since GetSpeakerGroupHeight(false) leaves out the speaker
            // offset.
            logEntryTranscriptCard.SetHeight(menu.CardCollapsed(this.currentLogEntryInfo), this.GetSpeakerGroupHeight(false));
            // Each transcript steps down by its minimum height plus the spacing. Example: min 40,
            // spacing 10, three entries: offsets 0, -50, -100, ending at -150.
            this.transcriptOffsetY -= logEntryTranscriptCard.GetHeight() + this.transcriptSpacing;
            num++;
        }

        this.speakerOffsetY = 0f;
        this.speakerCardPool.HardClearCards();
        // Collects distinct speakers in order of first appearance.
        List<NarrativeEntryData.Speaker> list = new List<NarrativeEntryData.Speaker>();
        foreach (NarrativeEntryData narrativeEntryData in this.currentLogEntryInfo.entries)
        {
            if (!list.Contains(narrativeEntryData.speaker))
            {
                list.Add(narrativeEntryData.speaker);
            }
        }

        using (List<NarrativeEntryData.Speaker>.Enumerator enumerator = list.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                NarrativeEntryData.Speaker speaker = enumerator.Current;
                // An unknown speaker gets a SpeakerInfo with only _speaker set.
                SpeakerInfo info = GameDefines.instance.speakerInfo.Find(speakerInfo => speakerInfo._speaker == speaker) ?? new SpeakerInfo
                {
                    _speaker = speaker
                };
                LogEntrySpeakerNameCard logEntrySpeakerNameCard = this.speakerCardPool.Request();

                logEntrySpeakerNameCard.Set(info);
                logEntrySpeakerNameCard.SetOffset(this.speakerOffsetY);
                this.speakerOffsetY -= this.speakerCardHeight;
            }

            // Runs after every speaker card is placed, since the height reads the final
            // speakerOffsetY.
            this.SetHeight();
        }
    }


    /// <summary>
    /// Does nothing if the button is not interactable or no popup exists in the scene.
    /// </summary>
    public void HandlePlaybackButtonPressed()
    {
        if (!this.playbackButton.button.interactable)
        {
            return;
        }

        DialogueEntryPopupUI dialoguePopup = FindObjectOfType<DialogueEntryPopupUI>();
        if (dialoguePopup == null)
        {
            return;
        }

        // If idle, the popup stops and plays this entry, and every active card redraws with its
        // own new-flag state. If playing, the popup is stopped.
        if (!IsPlaying())
        {
            dialoguePopup.StopandPlay(this.currentLogEntryInfo.narrativeEntry);

            for (int i = 0; i < this.menu.logEntryPool.activeCards.Count; i++)
            {
                this.menu.logEntryPool.activeCards[i].Refresh(false, this.menu.newFlagEntries.Contains(this.menu.logEntryPool.activeCards[i].currentLogEntryInfo.id));
            }

        }
        else
        {
            dialoguePopup.Stop();
        }
        // Updated after the call, so the icon follows the popup's new state.
        this.playbackButton.Set(!IsPlaying());
    }

    public bool IsPlaying()
    {
        DialogueEntryPopupUI dialoguePopup = FindObjectOfType<DialogueEntryPopupUI>();
        return dialoguePopup != null && this.currentLogEntryInfo.narrativeEntry != null && dialoguePopup.IsPlayingOrQueued(this.currentLogEntryInfo.narrativeEntry);
    }

    public void SetHeight()
    {
        bool flag = this.menu.CardCollapsed(this.currentLogEntryInfo);
        // Example: cardHeight 100 with two speakers at 30 gives speakerOffsetY -60 and a speaker
        // group of 160. The three transcripts above give 3 × 10 + 150 = 180, so the card is 340
        // tall expanded and 160 collapsed.
        float num = flag ? this.GetSpeakerGroupHeight(true) : this.GetHeight();
        this.rect.sizeDelta = new Vector2(this.rect.sizeDelta.x, num);
        foreach (LogEntryTranscriptCard entryTranscriptCard in this.currentTranscriptCards)
        {
            entryTranscriptCard.SetHeight(flag, this.GetSpeakerGroupHeight(false));
        }
    }

    public void SetOffset(float offsetY)
    {
        this.rect.anchoredPosition = new Vector2(0f, offsetY);
    }

    public float GetHeight()
    {
        return this.GetSpeakerGroupHeight(true) + this.GetTranscriptGroupHeight();
    }

    public float GetSpeakerGroupHeight(bool includePositionOffset = true)
    {
        return this.cardHeight - (includePositionOffset ? this.speakerOffsetY : 0f);
    }

    public float GetTranscriptGroupHeight()
    {
        return (float)this.currentLogEntryInfo.entries.Count * this.transcriptSpacing + -this.transcriptOffsetY;
    }

    public override void Hide()
    {
        this.hoveredCG.alpha = 0f;
        this.selectedCG.alpha = 0f;
    }

    public override void Show()
    {
        this.hoveredCG.alpha = 0f;
        this.selectedCG.alpha = 0f;
    }

    
    /// <summary>
    /// Selection lights both the hovered and selected groups.
    /// </summary>
    public override void Select(bool selected)
    {
        hoveredCG.alpha = (selected ? 1f : 0f);
        selectedCG.alpha = (selected ? 1f : 0f);
    }

    /// <summary>
    /// Toggles this entry's collapse state and redraws the card. It always sends a show request
    /// with the state before the click, then asks the menu to reselect using the current
    /// selection's index.
    /// </summary>
    public void MouseClickExpand()
    {
        this.menu.ToggleCollapse(this.currentLogEntryInfo);
        this.Refresh(false, this.menu.newFlagEntries.Contains(this.currentLogEntryInfo.id));
        bool requestedInfo_WasCollapsed = !this.menu.CardCollapsed(this.currentLogEntryInfo);
        LogUI.LogCatDeets requestedInfo = new LogUI.LogCatDeets
        {
            logEntryInfo = this.currentLogEntryInfo,
            wasCollapsed = requestedInfo_WasCollapsed,
            requestedCategory = this.currentLogEntryInfo.dayRecieved,
        };
        this.menu.RequestShow(requestedInfo);
       
        this.menu.RequestSelectOrUnselect(requestedInfo, 0, this.menu.orderedCardList.IndexOf(this.menu.selectedCard), false);
      
    }

    /// <summary>
    /// A click on the card body toggles playback.
    /// </summary>
    public void MouseClick()
    {
        HandlePlaybackButtonPressed();
    }

    public void MouseHover()
    {
        this.menu.SetEntryHovered(this.currentLogEntryInfo);
    }

    public void ExitMouseHover()
    {
        this.menu.SetEntryHovered(null);
    }

    /// <summary>An entry card's view as the log's prefab held it: its timestamp, playback and collapse buttons, state groups, and the speaker and transcript containers with their card prefabs.</summary>
    public static LogEntryCard CreateView(Transform parent)
    {
        var card = UIMenu.CreatePart<LogEntryCard>("LogEntryCard", parent);
        card.xfm = card.gameObject.AddComponent<RectTransform>();
        card.timestamp = UIMenu.CreatePart<TextMeshProUGUI>("Timestamp", card.transform);
        card.playbackButton = UIMenu.CreatePart<LogEntryPlaybackButton>("Playback", card.transform);
        card.playbackButton.playIcon = new GameObject("Play");
        card.playbackButton.pauseIcon = new GameObject("Pause");
        card.playbackButton._button = card.playbackButton.gameObject.AddComponent<UnityEngine.UI.Button>();
        card.expandCollapseButton = UIMenu.CreatePart<MouseInteraction>("ExpandCollapse", card.transform);
        card.expandCollapseButtonText = UIMenu.CreatePart<TextMeshProUGUI>("Text", card.expandCollapseButton.transform);
        card.newGroup = UIMenu.CreatePart<CanvasGroup>("New", card.transform);
        card.selectedCG = UIMenu.CreatePart<CanvasGroup>("Selected", card.transform);
        card.hoveredCG = UIMenu.CreatePart<CanvasGroup>("Hovered", card.transform);
        card.speakerContainer = UIMenu.CreatePart<RectTransform>("Speakers", card.transform);
        card.transcriptContainer = UIMenu.CreatePart<RectTransform>("Transcripts", card.transform);
        // The speaker and transcript prefabs are created under parent, not under the card.
        card.speakerCardPrefab = LogEntrySpeakerNameCard.CreateView(parent);
        card.transcriptCardPrefab = LogEntryTranscriptCard.CreateView(parent);
        return card;
    }
}
