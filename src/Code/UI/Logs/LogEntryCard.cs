using System;
using System.Collections.Generic;
using ISIS;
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

    public void Start()
    {
        this.speakerCardPool = new CardUIPool<LogEntrySpeakerNameCard, SpeakerInfo>(this.speakerCardPrefab, this.speakerContainer);
        this.transcriptCardPool = new CardUIPool<LogEntryTranscriptCard, NarrativeEntryData>(this.transcriptCardPrefab, this.transcriptContainer);
    }

    public override void Set(LogUI.LogEntryInfo info)
    {
        this.currentTranscriptCards = new List<LogEntryTranscriptCard>();
        this.currentLogEntryInfo = info;
        this.Refresh(true, this.menu.IsEntryNew(info.entryKey));

        expandCollapseButton.AddCallbackFunc_Release(MouseClickExpand);
        GetComponent<MouseInteraction>().AddCallbackFunc_Release(MouseClick);
        GetComponent<MouseInteraction>().AddCallbackFunc_Hover(MouseHover);
        GetComponent<MouseInteraction>().AddCallbackFunc_ExitHover(ExitMouseHover);
    }

    public void Refresh(bool hardRefresh, bool showNewFlag)
    {
        LogUI menu = this.menu;
        this.timestamp.text = this.currentLogEntryInfo.myEntry.timestamp;
        this.playbackButton.Set(IntuitionPlayer.IsPlaying(this.currentLogEntryInfo.myEntry.audioPath) == false);

        this.playbackButton.gameObject.SetActive(this.currentLogEntryInfo.myEntry.audioPath != null);

        this.expandCollapseButtonText.text = (menu.CardCollapsed(this.currentLogEntryInfo.entryKey) ? " \u25bc" : " \u25b2");
        this.newGroup.alpha = (showNewFlag ? 1f : 0f);

        this.transcriptOffsetY = 0f;
        this.transcriptCardPool.ReleaseAll();
        this.currentTranscriptCards.Clear();
        int num = 0;
        Debug.Log("THIS LOG ENTRY HAS");
        Debug.Log("SPEAKERS " + this.currentLogEntryInfo.myEntry.narrativeEntrydata.Length);
        Debug.Log("TRANSCRIPTS " + this.currentTranscriptCards.Count);
        foreach (NarrativeEntryData entry in this.currentLogEntryInfo.myEntry.narrativeEntrydata)
        {
            LogEntryTranscriptCard logEntryTranscriptCard = this.transcriptCardPool.Request();
            this.currentTranscriptCards.Add(logEntryTranscriptCard);
            this.menu.currentlyDrawnCards[this.menu.entryPool.GetCardWithInfo(this.currentLogEntryInfo)].Add(logEntryTranscriptCard);

            if (hardRefresh)
            {
                this.menu.cards.Add(logEntryTranscriptCard);
            }

            logEntryTranscriptCard.Set(entry);
            logEntryTranscriptCard.SetOffset(this.transcriptOffsetY);
            logEntryTranscriptCard.SetHeight(menu.CardCollapsed(this.currentLogEntryInfo), this.GetSpeakerGroupHeight(false));
            this.transcriptOffsetY -= logEntryTranscriptCard.GetHeight() + this.transcriptSpacing;
            num++;
        }

        this.speakerOffsetY = 0f;
        this.speakerCardPool.ReleaseAll();
        List<string> list = new List<string>();
        foreach (NarrativeEntryData narrativeEntryData in this.currentLogEntryInfo.myEntry.narrativeEntrydata)
        {
            if (!list.Contains(narrativeEntryData.speaker))
            {
                list.Add(narrativeEntryData.speaker);
            }
        }

        using (List<string>.Enumerator enumerator = list.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                string speaker = enumerator.Current;
                SpeakerInfo info = new SpeakerInfo
                {
                    name = speaker
                };
                LogEntrySpeakerNameCard logEntrySpeakerNameCard = this.speakerCardPool.Request();
                if (hardRefresh)
                {
                    this.menu.cards.Add(logEntrySpeakerNameCard);
                }

                logEntrySpeakerNameCard.Set(info);
                logEntrySpeakerNameCard.SetOffset(this.speakerOffsetY);
                this.speakerOffsetY -= this.speakerCardHeight;
            }

            this.SetHeight();
        }
    }


    public void HandlePlaybackButtonPressed()
    {
        if (!this.playbackButton.button.interactable)
        {
            return;
        }

        if (!GlobalAudioPlayer.IsPlaying(this.currentLogEntryInfo.myEntry.audioPath))
        {
            GlobalAudioPlayer.PlayOneShotPaused(this.currentLogEntryInfo.myEntry.audioPath);

            for (int i = 0; i < this.menu.logEntryInfo.Count; i++)
            {
                this.menu.entryPool.Get(this.menu.logEntryInfo[i]).Refresh(false, true);
            }

        }
        else
        {
            GlobalAudioPlayer.ForceStopForPath(this.currentLogEntryInfo.myEntry.audioPath);
        }
        this.playbackButton.Set(!GlobalAudioPlayer.IsPlaying(this.currentLogEntryInfo.myEntry.audioPath));
    }

    public void SetHeight()
    {
        bool flag = this.menu.CardCollapsed(this.currentLogEntryInfo);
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
        return (float)this.currentLogEntryInfo.myEntry.narrativeEntrydata.Length * this.transcriptSpacing + -this.transcriptOffsetY;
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

    
    public override void Select(bool selected)
    {
        FacepunchAchievement instance = FacepunchAchievement.instance;

        bool flag = this.menu.playerIsViewingNewLogs && this.currentLogEntryInfo.entryKey.Contains("speedrun");
        if (flag)
        {
            instance.GiveSpecificAchievement(Ach.LOG_ARCHEOLOGIST);
        }
        if (GlobalFlags.debugQuestLogRoundRobin)
        {
            bool flag2 = selected;
            if (flag2)
            {
                if (!this.menu.InDebugArchipelago && !this.menu.InDebugGameplay && !this.menu.InDebugArt&&!this.menu.InDebugTraining)
                {
                    AudioPlayback.globalGameObject.transform.position = base.gameObject.transform.position;
                }
            }
        }
        else
        {
            bool flag3 = selected;
            if (flag3)
            {
                AudioPlayback.globalGameObject.transform.position = base.gameObject.transform.position;
            }
            hoveredCG.alpha = (selected ? 1f : 0f);
            selectedCG.alpha = (selected ? 1f : 0f);
        }

    }

    public void MouseClickExpand()
    {
        this.menu.ToggleCollapse(this.currentLogEntryInfo);
        this.Refresh(false, this.menu.IsEntryNew(this.currentLogEntryInfo.entryKey));
        bool requestedInfo_WasCollapsed = !this.menu.CardCollapsed(this.currentLogEntryInfo);
        LogUI.LogCatDeets requestedInfo = new LogUI.LogCatDeets
        {
            logEntryInfo = this.currentLogEntryInfo,
            wasCollapsed = requestedInfo_WasCollapsed,
            requestedCategory = this.currentLogEntryInfo.category,
        };
        this.menu.RequestQuestShow(requestedInfo);
       
        this.menu.RequestSelectOrUnselect(requestedInfo, 0, this.menu.orderedCardList.IndexOf(this.menu.selectedCard), false);
      
    }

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
}
