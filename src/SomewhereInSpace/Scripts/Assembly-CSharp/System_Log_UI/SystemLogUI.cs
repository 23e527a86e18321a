/*
 * Queues system messages raised during gameplay and, each frame, turns them into pooled cards
 * stacked with the newest on top. A message whose type and ID match a card already on screen
 * updates and re-stamps that card and moves it to the top instead of adding a new one. The stack
 * is capped at maxMessagesOnScreen by releasing the oldest card, and every change repositions the
 * cards and raises OnSystemLogChanged. Show and Hide fade the whole log's canvas group, separately
 * from the message flow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SystemLogUI : MonoBehaviour
{
    [SerializeField] public Canvas myCanvas;

    [SerializeField] public RectTransform topLevelRect;

    [Header("System Log Messages")]
    [SerializeField] public CanvasGroup canvasGroup;
    [SerializeField] public SystemLogMessageCard systemLogMessagePrefab;
    [SerializeField] public RectTransform systemLogContainer;
    [SerializeField] public RectTransform systemLogMessageContainer;
    public CardUIPool<SystemLogMessageCard, SystemMessageInfo> systemLogMessagePool;
    [Space(10)]
    [SerializeField] public float logDurationOnScreen;
    [SerializeField] public float logFadeInOutDuration;

    [Space(10)]
    [SerializeField] public float spacing;
    [SerializeField] public float fadeInDuration;
    [SerializeField] public float messageActiveDuration;
    [SerializeField] public float timeBetweenEntries;
    [SerializeField] public int maxMessagesOnScreen;
    [Space(10)]
    [SerializeField] public MessageCardUISettings[] uiSettings;
    [SerializeField] public bool overrideStyle;

    [System.Serializable]
    public struct MessageCardUISettings
    {
        public SystemMessageInfo.MessageType messageType;
        public float width;
        public float height;
        public Color textColor;
        public Color textHighlightColor;
        public Color textUrgentColor;
        public Color barColor;
        public Sprite icon;
        public Sprite[] icons;
    }

    public Dictionary<SystemMessageInfo.MessageType, MessageCardUISettings> uiSettingsLookup;

    /// <summary>
    /// For each type, this maps message ID to its on-screen card, and ShowMessage and
    /// RemoveCardFromLog keep it in step with activeCards.
    /// </summary>
    public Dictionary<SystemMessageInfo.MessageType, Dictionary<int, SystemLogMessageCard>> activeCardLookup ;
    /// <summary>
    /// The newest card is first, so index 0 is the top of the stack and the last index is the
    /// oldest card, the one trimmed first.
    /// </summary>
    public List<SystemLogMessageCard> activeCards;
    public Queue<SystemMessageInfo> queuedMessages;

    public bool showingMessage;
    public bool showingLog;
    public float timeLastMessageShown;
    public event System.Action OnSystemLogChanged;

    public void Start()
    {
        uiSettingsLookup = new Dictionary<SystemMessageInfo.MessageType, MessageCardUISettings>();
        foreach (var setting in uiSettings)
            uiSettingsLookup.Add(setting.messageType, setting);

        // This must run before the enum loop below, because it is the call that creates
        // activeCardLookup.
        InitSystemLogMessages();

        
        // Creates an inner dictionary for every MessageType up front, so that ShowMessage can
        // index activeCardLookup[info.type] without a missing-key exception.
        foreach (var type in System.Enum.GetValues(typeof(SystemMessageInfo.MessageType)))
            activeCardLookup.Add((SystemMessageInfo.MessageType)type, new Dictionary<int, SystemLogMessageCard>());

        activeCards = new List<SystemLogMessageCard>();
        
        showingMessage = false;
        showingLog = false;
        // Sets the last-shown time to messageActiveDuration plus one second before startup.
        timeLastMessageShown = Time.time - messageActiveDuration - 1;
    }

    public void InitSystemLogMessages()
    {
        systemLogMessagePool = new(systemLogMessagePrefab, systemLogMessageContainer);
        queuedMessages = new Queue<SystemMessageInfo>();
        activeCardLookup = new();
    }

    #region OnEvent
    /// <summary>
    /// Every entry point in this region only enqueues. Nothing appears until the next Update drains
    /// the queue, so messages raised within one frame show together in arrival order.
    /// </summary>
    public void FlashMessage(SystemMessageInfo info)
    {
        queuedMessages.Enqueue(info);
    }

    public void FlashMessage(string message)
    {
        queuedMessages.Enqueue(new SystemMessageInfo { message = message });
    }

    public void FlashWarning(WarningSystemMessage.WarningType warningType)
    {
        queuedMessages.Enqueue(new WarningSystemMessage(warningType));
    }

    public void OnCollectResource(ResourceInfo info, int quantity, int addedThisFrame)
    {
        queuedMessages.Enqueue(new CollectionSystemMessage(info, quantity, addedThisFrame));
    }

    public void StartQuest(QuestData quest, string senderDisplayName = "", bool startingQuest = true)
    {
        queuedMessages.Enqueue(new QuestSystemMessage(quest, senderDisplayName, startingQuest));
    }

    public void CompleteQuest(QuestData quest, string senderDisplayName = "")
    {
        queuedMessages.Enqueue(new QuestSystemMessage(quest, senderDisplayName));
    }

    public void ScanUnlock(Unlock unlock, string senderDisplayName = "")
    {
        queuedMessages.Enqueue(new ScannedItemSystemMessage(unlock, senderDisplayName));
    }

    public void NewDatabankEntry(DatabankEntryData entry)
    {
        queuedMessages.Enqueue(new DatabankEntrySystemMessage(entry));
    }

    public void OnTechActive(int unlockID, string senderDisplayName = "")
    {
        // Only the local player's activations are logged, and events from any other sender are
        // dropped.
        if (senderDisplayName != PlayerManager.LocalPlayerDisplayName) return;

        queuedMessages.Enqueue(new TechActivatedSystemMessage(Unlock.GetUnlock(unlockID)));
    }

    public void OnNewResources(ResourceInfo mainResource, bool othersPresent)
    {
        queuedMessages.Enqueue(new ResourcesAvaibleSystemMessage(mainResource, othersPresent));
    }

    public void OnSeekInfoDiscovered(PlayerOmniseeker.SeekInfo seekInfo)
    {
        queuedMessages.Enqueue(new FrequencyDiscoveredSystemMessage(seekInfo));
    }
    #endregion

    public void Update()
    {
        // The whole queue is drained each frame, so a burst is processed at once, and later
        // messages end up above earlier ones.
        while (queuedMessages.Count > 0)
        {
           ShowMessage(queuedMessages.Dequeue());
        }

    }

    /// <summary>
    /// Removes the card at a list index from both the type lookup and the list, returns it to the
    /// pool, and then re-lays out the remaining cards.
    /// </summary>
    public void RemoveCardFromLog(int index)
    {
        SystemLogMessageCard card = activeCards[index];
        
        activeCardLookup[card.info.type].Remove(card.info.ID);
        activeCards.Remove(card);

        systemLogMessagePool.Release(card);
        RefreshCardPositions();
    }

    public bool TryUpdateActiveCard(SystemMessageInfo info)
    {
        SystemLogMessageCard card;

        for (int i=0; i < activeCards.Count; i++)
        {
            // A match needs both ID and type, because IDs from different message types, such as
            // hash codes and warning numbers, can coincide.
            if (activeCards[i].info.ID == info.ID && activeCards[i].info.type == info.type)
            {
                card = activeCards[i];
                // The existing info absorbs the new message, its activation time is reset and it
                // is redrawn, then the card moves to index 0.
                card.info.Update(info);
                card.timeActivated = Time.time;
                card.Set(card.info);

                activeCards.RemoveAt(i);
                activeCards.Insert(0, card);

                return true;
            }
        }

        return false;
    }

    public void ShowMessage(SystemMessageInfo info)
    {
        if (TryUpdateActiveCard(info))
        {
            RefreshCardPositions();
            return;
        }

        // A new card is taken from the pool, stamped with the current time, put on top and
        // registered under its type and ID.
        systemLogMessagePool.GetFromPool(out SystemLogMessageCard card, info);
        card.Set(info);
        card.timeActivated = Time.time;

        activeCards.Insert(0, card);
        activeCardLookup[info.type][info.ID] = card;

        // The oldest card is released once the count exceeds the cap. The Count > 1 test keeps the
        // newest card even when maxMessagesOnScreen is zero or negative.
        if (activeCards.Count > maxMessagesOnScreen && activeCards.Count > 1)
            RemoveCardFromLog(activeCards.Count - 1);

        RefreshCardPositions();
        timeLastMessageShown = Time.time;
    }

    public void RefreshCardPositions()
    {
        Vector3 localPosition = Vector3.zero;

        for (int i = 0; i < activeCards.Count; i++)
        {
            // Cards stack by spacing per index, and each one is shifted by half its width
            // difference from the top card, so widths 300 and 200 give x = 50.
            localPosition.y = i * spacing;
            localPosition.x = (activeCards[i].xfm.sizeDelta.x - activeCards[0].xfm.sizeDelta.x) * 0.5f;

            activeCards[i].xfm.localPosition = localPosition;
        }

        OnSystemLogChanged?.Invoke();
    }

    #region Animate
    public void Show()
    {
        // Stopping the running fade first keeps a Show and a Hide from driving alpha in opposite
        // directions at the same time.
        StopAllCoroutines();
        showingLog = true;
        StartCoroutine(AnimCoroutine());

        canvasGroup.blocksRaycasts = true;
    }

    public void Hide()
    {
        StopAllCoroutines();
        showingLog = false;
        StartCoroutine(AnimCoroutine());

        canvasGroup.blocksRaycasts = false;
    }

    public IEnumerator AnimCoroutine()
    {
        float endAlpha = showingLog ? 1f : 0f;

        while (canvasGroup.alpha != endAlpha)
        {
            // Alpha moves by deltaTime / logFadeInOutDuration each frame, so a full fade takes
            // logFadeInOutDuration seconds, and 0.5 s at 60 fps steps about 0.033 per frame.
            // MoveTowards lands exactly on endAlpha, which lets the loop end.
            canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, endAlpha, Time.deltaTime / logFadeInOutDuration);
            yield return null;
        }
    }
    #endregion
}
