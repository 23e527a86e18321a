/*
 * Builds a scrolling log of narrative entries the player has already heard, grouped under day
 * headers, and lets stick navigation move a selection through it. HardRefresh is the single
 * rebuild path. It empties both card pools and gathers played entries from GameDefines. It chains
 * consecutive entries into one LogEntryInfo, then lays out header and entry cards from top to
 * bottom while recording the visible ones in orderedCardList. Collapse state and "new" flags live
 * in dictionaries and sets keyed by day or entry id, so they outlast each rebuild of the cards.
 * Start must run before any refresh, because it creates the pools and collections that the other
 * methods read.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class LogUI : CarouselMenu {
    /// <summary>
    /// Entry rows keyed by day; replaced with a new dictionary on each HardRefresh that finds the
    /// quest system and the narrative list.
    /// </summary>
    public Dictionary<int, List<LogEntryInfo>> allLogEntries;

    /// <summary>
    /// One log row: a chain of narrative entries linked through next, shown as a single card.
    /// </summary>
    public class LogEntryInfo {
        /// <summary>
        /// Sort and lookup key combining day and timestamp; for day 1 and timestamp 42 it is
        /// 100042, so while timestamps stay below 100000 a later day outranks every entry of an
        /// earlier day.
        /// </summary>
        public int id {
            get {
                return (dayRecieved * 100000) + timestamp;
            }
        }
        /// <summary>
        /// Every entry in the chain, the first one included; narrativeEntry holds that first one.
        /// </summary>
        public List<NarrativeEntryData> entries;
        /// <summary>
        /// HardRefresh fills this from the first entry's uniqueId.
        /// </summary>
        public int timestamp;
        public bool useShortHand;
        public int dayRecieved;
        public NarrativeEntryData narrativeEntry;
        public DateTime entryDateTime;

        public string gameTime {
            get {
                return entryDateTime.ToShortTimeString();
            }
        }
        public string gameTimeShortHand {
            get {
                return String.Format("{0} {1}", dayRecieved, gameTime);
            }
        }
    }

    /// <summary>
    /// Data behind a day header card; day is also the key into collapsedCategoryCards and
    /// newFlagCategories.
    /// </summary>
    public class LogCategoryInfo {
        public int day;
    }

    /// <summary>
    /// Payload for RequestShow and RequestHide, which match cards only by their logEntryInfo
    /// reference.
    /// </summary>
    public class LogCatDeets {
        public LogEntryInfo logEntryInfo;
        public bool wasCollapsed;
        public int requestedCategory;
    }

    //positions
    [SerializeField]
    public float containerHeight;
    [SerializeField]
    public float cardHeight;
    [SerializeField]
    public float spacing;

    [SerializeField]
    public GameObject closeButton;

    [Header("Prefabs")]
    [SerializeField]
    public LogEntryCard entryCardPrefab;
    [SerializeField]
    public LogCategoryCard categoryCardPrefab;

    [SerializeField]
    public RectTransform scrollView;
    [SerializeField]
    public RectTransform entryContainer;
    /// <summary>
    /// Running y distance from the top of entryContainer, reset to 0 at the start of each layout
    /// pass.
    /// </summary>
    public float offsetY;

    public CardUIPool<LogEntryCard, LogUI.LogEntryInfo> logEntryPool;
    public CardUIPool<LogCategoryCard, LogUI.LogCategoryInfo> logCategoryPool;

    /// <summary>
    /// Entry id to collapsed flag; an id with no record counts as collapsed, see CardCollapsed.
    /// </summary>
    public Dictionary<int, bool> collapsedLogEntryCards;
    /// <summary>
    /// Day to collapsed flag; a day with no record counts as expanded.
    /// </summary>
    public Dictionary<int, bool> collapsedCategoryCards;

    /// <summary>
    /// Each drawn day header mapped to all of its entry cards, hidden ones included, in drawn
    /// order.
    /// </summary>
    public Dictionary<LogCategoryCard, List<LogEntryCard>> currentlyDrawnCards;

    /// <summary>
    /// Days and entry ids flagged as new; newEntryCount reports the size of the entry set.
    /// </summary>
    public HashSet<int> newFlagCategories;
    public HashSet<int> newFlagEntries;
    public int newEntryCount {
        get {
            return newFlagEntries.Count;
        }
    }

    /// <summary>
    /// Repeat state for ProcessJoystick: when the current hold or repeat started, whether the
    /// repeat delay is pending, and the direction of the last fresh press.
    /// </summary>
    public float leftJoystickStartTime;
    public bool leftJoystickUseShortWait;
    public Direction_4Way lastLeftStickDirection;

    /// <summary>
    /// Position of selectedCard within orderedCardList, or -1 when it is not in the list.
    /// </summary>
    public int selectedCardIndex;
    /// <summary>
    /// Only the cards visible after the last layout, top to bottom; RelativeNav steps through it.
    /// </summary>
    public List<ISelectable> orderedCardList;
    public ISelectable selectedCard;

    public LogEntryInfo hoveredEntryCard { get; set; }
    public LogCategoryInfo hoveredCategoryCard { get; set; }

    public LogEntryInfo selectedEntryCard { get; set; }
    public LogCategoryInfo selectedCategoryCard { get; set; }

    /// <summary>
    /// Set by HardRefresh so that the next ProcessInput and TryCloseMenu ignore a cancel press;
    /// ProcessInput clears it.
    /// </summary>
    public bool inputJustEnabled;

    public override void Start() {
        base.Start();
        // Both pools parent their cards under entryContainer, the same container the layout below
        // positions within.
        logEntryPool = new CardUIPool<LogEntryCard, LogUI.LogEntryInfo>(entryCardPrefab, entryContainer);
        logCategoryPool = new CardUIPool<LogCategoryCard, LogCategoryInfo>(categoryCardPrefab, entryContainer);
        collapsedLogEntryCards = new Dictionary<int, bool>();
        collapsedCategoryCards = new Dictionary<int, bool>();
        newFlagCategories = new HashSet<int>();
        newFlagEntries = new HashSet<int>();
        currentlyDrawnCards = new Dictionary<LogCategoryCard, List<LogEntryCard>>();
    }

    /// <summary>
    /// There is no lighter update; every soft refresh rebuilds the whole list.
    /// </summary>
    public override void SoftRefresh() {
        HardRefresh();
    }

    public override void HardRefresh() {
        // Destroy Existing Cards
        // Draw this days cards and categories, sorted by most recent __ end of day
        logEntryPool.HardClearCards();
        logCategoryPool.HardClearCards();
        currentlyDrawnCards.Clear();
        offsetY = 0;
        List<int> allDays = new List<int>();
        PlayerQuestSystem questSystem = PlayerQuestSystem.instance;
        // Without the quest system or the narrative list, allLogEntries and orderedCardList keep
        // their previous values and only the selection sync below runs.
        if (questSystem != null && GameDefines.instance != null && GameDefines.instance.narrativeEntries != null) {
            allLogEntries = new Dictionary<int, List<LogEntryInfo>>(); //key = day, List<LogEntryInfo> entries on that day
            Dictionary<int, List<NarrativeEntryData>> narrativeLog = new Dictionary<int, List<NarrativeEntryData>>();
            // Keeps only non-null entries that are flagged for the log and have already played, in
            // list order.
            List<NarrativeEntryData> playedEntries = GameDefines.instance.narrativeEntries.FindAll(entry => entry != null && entry.addToLogAfterFirstPlayback && questSystem.HasDialoguePlayed(entry));
            if (playedEntries.Count > 0) {
                // All played entries are filed under day 1, so at most one day header is drawn.
                narrativeLog[1] = playedEntries;
            }
            foreach (KeyValuePair<int, List<NarrativeEntryData>> narrativePair in narrativeLog) {
                int day = narrativePair.Key;
                allDays.Add(day);
                List<NarrativeEntryData> entriesForDay = narrativePair.Value; //These are sorted already

                List<LogEntryInfo> narViews = new List<LogEntryInfo>(); //all the entries for a day, which are displayed after the category is clicked
                LogEntryInfo curLogEntry = null;

                for (int index = 0; index < entriesForDay.Count; index++) {
                    NarrativeEntryData data = entriesForDay[index];
                    // An entry continues the previous row when the preceding entry's next points
                    // at it; index 0 never continues, so curLogEntry is always set before anything
                    // is appended to it.
                    bool continuesConversation = index > 0 && entriesForDay[index - 1].next == data;

                    if (continuesConversation) {
                        curLogEntry.entries.Add(data);
                    } else {
                        // Starts a new row; with entries A, B, C where A.next is B, A and B share
                        // one row and C opens a second one.
                        curLogEntry = new LogEntryInfo() {
                            entries = new List<NarrativeEntryData> { data },
                            narrativeEntry = data,
                            timestamp = data.uniqueId,
                            useShortHand = false,
                            dayRecieved = day,
                        };
                        narViews.Add(curLogEntry);
                    }
                }

                allLogEntries[day] = narViews;
            }

            // Days are ordered newest first, so the highest day number is drawn at the top.
            allDays.Sort(new Comparison<int>((int a, int b) => b.CompareTo(a)));

            List<ISelectable> visibleCellsList = new List<ISelectable>();

            for (int i = 0; i < allDays.Count; i++) {
                List<LogEntryInfo> narViews = allLogEntries[allDays[i]];
                // Rows are sorted by id in descending order and the loop below walks the list from
                // its end, so within a day the cards are laid out in ascending id order.
                narViews.Sort((a, b) => b.id.CompareTo(a.id));

                LogCategoryInfo logCategoryCardInfo = new LogCategoryInfo();
                logCategoryCardInfo.day = allDays[i];
                LogCategoryCard categoryCard = logCategoryPool.MakeNewCard(logCategoryCardInfo);
                categoryCard.rect.SetParent(entryContainer, false);
                // The header sits at the current offset, and its height pushes the next card down.
                categoryCard.rect.anchoredPosition = Vector2.down * offsetY;
                offsetY += categoryCard.rect.rect.height;

                visibleCellsList.Add(categoryCard);

                // Whether each entry card under this header is shown depends only on the header's
                // collapsed state.
                bool categoryCollapsed = CardCollapsed(logCategoryCardInfo);
                List<LogEntryCard> collapsibleEntryCards = new List<LogEntryCard>();

                for (int idx = narViews.Count - 1; idx >= 0; idx--) {
                    LogEntryCard entryCard = logEntryPool.MakeNewCard(narViews[idx]);

                    entryCard.rect.SetParent(entryContainer, false);

                    // Hidden cards are still positioned at the current offset but do not advance
                    // it, so they share the y of whatever is drawn next.
                    entryCard.rect.localPosition = new Vector2(
                        entryCard.rect.localPosition.x,
                        -offsetY
                    );

                    if (!categoryCollapsed) {
                        entryCard.rect.gameObject.SetActive(true);
                        // Each visible card advances the offset by its height plus spacing and
                        // becomes navigable; a header of height 40 and two entries of height 100
                        // with spacing 10 end at offsetY 260.
                        offsetY = offsetY + entryCard.rect.rect.height + spacing;
                        visibleCellsList.Add(entryCard);
                    } else {
                        entryCard.rect.gameObject.SetActive(false);
                    }
                    collapsibleEntryCards.Add(entryCard);
                }

                currentlyDrawnCards[categoryCard] = collapsibleEntryCards;
            }

            orderedCardList = visibleCellsList;
        }
        // Syncs the selected entry and day info from selectedCard before its list position is
        // recomputed.
        SetCardSelected();
        inputJustEnabled = true;
        // IndexOf gives -1 when selectedCard is not among the cards just drawn; the next
        // RelativeNav then clamps to index 0 in either direction.
        selectedCardIndex = orderedCardList != null ? orderedCardList.IndexOf(selectedCard) : -1;
    }

    public override void Open() {
        base.Open();
        OnOpen();
    }
    /// <summary>
    /// Syncs the selection and then rebuilds; HardRefresh repeats the sync after layout.
    /// </summary>
    public override void OnOpen() {
        SetCardSelected();

        HardRefresh();
    }

    public override void Close(bool closeCarousel = false) {
        base.Close(closeCarousel);
    }

    public void ScrollToSelected(RectTransform selectedRect, float selectedHeight) {
        float contentHeight = entryContainer.rect.height - containerHeight;
        float min = 0;
        float max = contentHeight;
        Mathf.Clamp(scrollView.rect.height, min, max);
    }

    /// <summary>
    /// Copies the selection from selectedCard into the entry or day info, and a selected header
    /// leaves selectedEntryCard as it was. When the selected entry changes, its new flag is
    /// cleared.
    /// </summary>
    public void SetCardSelected() {
        LogEntryInfo oldSelected = selectedEntryCard;

        if (selectedCard is LogEntryCard entryCard) {
            SetEntrySelected(entryCard.currentLogEntryInfo);
        } else if (selectedCard is LogCategoryCard categoryCard) {
            SetCategorySelected(categoryCard.currentInfo);
        }

        if (oldSelected != selectedEntryCard) {
            TryRemoveNewFlag(selectedEntryCard);
        }
    }

    public void SetEntrySelected(LogUI.LogEntryInfo selectedEntry) {
        // The active header whose day matches the entry becomes the selected category, or null if
        // there is none; selectedEntry must not be null.
        LogCategoryInfo categoryInfo = logCategoryPool.activeCards.Find(cardUI => cardUI.currentInfo.day == selectedEntry.dayRecieved)?.currentInfo;
        selectedEntryCard = selectedEntry;
        selectedCategoryCard = categoryInfo;
    }

    public void SetEntryHovered(LogEntryInfo hoveredEntry) {
        LogCategoryInfo categoryInfo = logCategoryPool.activeCards.Find(cardUI => cardUI.currentInfo.day == hoveredEntry.dayRecieved)?.currentInfo;
        hoveredEntryCard = hoveredEntry;
        hoveredCategoryCard = categoryInfo;
    }

    public void SetCategorySelected(LogCategoryInfo selectedCategory) {
        selectedCategoryCard = selectedCategory;
    }

    public void SetCategoryHovered(LogCategoryInfo hoveredCategory) {
        hoveredCategoryCard = hoveredCategory;
    }

    /// <summary>
    /// Clears the new flag of an entry and, if a header for its day is drawn, the flag of that day
    /// too.
    /// </summary>
    public void TryRemoveNewFlag(LogEntryInfo logEntry) {
        if (logEntry == null) {
            return;
        }

        LogCategoryInfo categoryInfo = logCategoryPool.activeCards.Find(cardUI => {
            bool checkDay = cardUI.currentInfo.day == logEntry.dayRecieved;
            return checkDay;
        })?.currentInfo;

        if (newFlagEntries.Contains(logEntry.id)) {
            newFlagEntries.Remove(logEntry.id);
        }

        if (categoryInfo != null) {
            bool containedCategory = newFlagCategories.Contains(categoryInfo.day);
            // The entry id was removed just above, so containedEntry is false here and the day
            // flag is dropped whenever it is set.
            bool containedEntry = newFlagEntries.Contains(logEntry.id);

            if (containedCategory == true && containedEntry == false) {
                if (newFlagCategories.Contains(categoryInfo.day)) {
                    newFlagCategories.Remove(categoryInfo.day);
                }
            }
        }
    }

    /// <summary>
    /// Expects hoveredCategoryCard and selectedEntryCard to be set; card only supplies the starting
    /// state. For an entry with no record, isCollapsed is true, a record of true is added, and
    /// ExpandSelected then sets it to false.
    /// </summary>
    public void ToggleCollapse(LogEntryInfo card) {
        bool isCollapsed = CardCollapsed(card);

        // A day with no collapse record is first toggled through the category overload, which runs
        // its own HardRefresh before this method's.
        if (!collapsedCategoryCards.ContainsKey(hoveredCategoryCard.day.GetHashCode())) {
            ToggleCollapse(hoveredCategoryCard);
        }

        if (collapsedLogEntryCards.ContainsKey(selectedEntryCard.id)) {
            collapsedLogEntryCards[selectedEntryCard.id] = !isCollapsed;
        } else {
            collapsedLogEntryCards.Add(selectedEntryCard.id, true);
        }

        if (isCollapsed) {
            ExpandSelected();
        } else {
            CollapseSelected();
        }

        HardRefresh();
    }

    /// <summary>
    /// Entries without a record count as collapsed.
    /// </summary>
    public bool CardCollapsed(LogEntryInfo card) {
        if (collapsedLogEntryCards.ContainsKey(card.id)) {
            return collapsedLogEntryCards[card.id];
        }

        return true;
    }

    /// <summary>
    /// card only decides the direction; the expand or collapse is applied to the selected entry and
    /// day.
    /// </summary>
    public void ToggleCollapse(LogCategoryInfo card) {
        if (CardCollapsed(card)) {
            ExpandSelected();
        } else {
            CollapseSelected();
        }

        HardRefresh();
    }

    /// <summary>
    /// Days without a record count as expanded, so a header shows its entries the first time it is
    /// drawn.
    /// </summary>
    public bool CardCollapsed(LogCategoryInfo card) {
        bool isCollapsed = false;

        if (collapsedCategoryCards.ContainsKey(card.day)) {
            isCollapsed = collapsedCategoryCards[card.day];
        }

        return isCollapsed;
    }

    /// <summary>
    /// Dispatches on the card type; any other ISelectable reports not collapsed.
    /// </summary>
    public bool CardCollapsed(ISelectable card) {
        bool isCollapsed = false;

        if (card is LogEntryCard entryCard) {
            isCollapsed = CardCollapsed(entryCard.currentLogEntryInfo);
        } else if (card is LogCategoryCard categoryCard) {
            isCollapsed = CardCollapsed(categoryCard.currentInfo);
        }

        return isCollapsed;
    }

    /// <summary>
    /// Marks the selected entry and its drawn day header as expanded, then the selected day as
    /// well.
    /// </summary>
    public void ExpandSelected() {
        if (selectedEntryCard != null) {
            // The entry is flagged new only when its day is not itself flagged new.
            if (!newFlagCategories.Contains(selectedEntryCard.dayRecieved)) { //always show unexpanded
                newFlagEntries.Add(selectedEntryCard.id);
            }

            LogCategoryInfo selectedCategory = logCategoryPool.activeCards.Find(cardUI => cardUI.currentInfo.day == selectedEntryCard.dayRecieved)?.currentInfo;

            collapsedLogEntryCards[selectedEntryCard.id] = false;
            if (selectedCategory != null) {
                collapsedCategoryCards[selectedCategory.day] = false;
            }
        }

        if (selectedCategoryCard != null) {
            collapsedCategoryCards[selectedCategoryCard.day] = false;
        }
    }

    /// <summary>
    /// Collapsing a day also records every active entry card of that day as collapsed, so each of
    /// them reads as collapsed afterwards.
    /// </summary>
    public void CollapseSelected() {
        if (selectedEntryCard != null) {
            collapsedLogEntryCards[selectedEntryCard.id] = true;
        }

        if (selectedCategoryCard != null) {
            List<LogEntryCard> entryCards = logEntryPool.activeCards.FindAll(
                cardUI => selectedCategoryCard.day == cardUI.currentLogEntryInfo.dayRecieved
            );

            collapsedCategoryCards[selectedCategoryCard.day] = true;
            for (int i = 0; i < entryCards.Count; i++) {
                int entryId = entryCards[i].currentLogEntryInfo.id;
                if (collapsedLogEntryCards.ContainsKey(entryId)) {
                    collapsedLogEntryCards[entryId] = true;
                } else {
                    collapsedLogEntryCards.Add(entryId, true);
                }
            }
        }
    }

    /// <summary>
    /// Cancel closes the whole carousel except on the first frame after a refresh; Pause closes it
    /// regardless.
    /// </summary>
    public override void ProcessInput() {
        if ((InputHandler.instance.UICancel && inputJustEnabled == false) || InputHandler.instance.Pause) {
            Close(true);
        }

        inputJustEnabled = false;

        ProcessJoystick();
    }

    /// <summary>
    /// Turns the vertical UI axis into one-step moves with auto-repeat. A deflection of at least
    /// 0.85 on the frame the button goes down moves at once. While the stick is held, the pending
    /// short wait blocks moves until 0.25 seconds pass; that frame only restarts the timer and the
    /// following frame moves, so a held stick steps about every quarter second. Dropping below the
    /// threshold resets the timer.
    /// </summary>
    public void ProcessJoystick() {
        float vertical = InputHandler.instance.UIPrimaryAxes.y;

        Direction_4Way direction = Direction_4Way.None;

        bool firstInput = false;

        if (Math.Abs(vertical) >= .85f) {
            // check how long it has been since left stick input started this frame
            if (leftJoystickUseShortWait == true) {
                if ((Time.time - leftJoystickStartTime) > .25f) {
                    // reset stick timer
                    leftJoystickUseShortWait = false;
                    leftJoystickStartTime = Time.time;
                }
                // return since we havent been moving long enough yet
                else
                    return;
            } else {
                if (vertical > 0)
                    direction = Direction_4Way.Up;
                else if (vertical < 0)
                    direction = Direction_4Way.Down;

                // first move input detected this frame
                if (ReInput.players.GetPlayer(0).GetButtonDown("UIPrimaryVertical")) {
                    leftJoystickUseShortWait = true;
                    firstInput = true;

                    leftJoystickStartTime = Time.time;
                    lastLeftStickDirection = direction;
                }
            }
        } else {
            leftJoystickUseShortWait = false;
            leftJoystickStartTime = Time.time;
            direction = Direction_4Way.None;
        }

        if (firstInput) {
            if (direction != lastLeftStickDirection) {
                lastLeftStickDirection = direction;
                return;
            } else {
                leftJoystickUseShortWait = false;
            }
        }

        // Each move re-arms the repeat delay before navigating, and SetCardSelected runs only when
        // the selection actually moved.
        if (direction != Direction_4Way.None) {
            leftJoystickUseShortWait = true;
            leftJoystickStartTime = Time.time;
            if (RelativeNav(direction)) {
                SetCardSelected();
            }
        }
    }

    /// <summary>
    /// Down steps forward and any other direction steps back, clamped to the list; returns false
    /// for an empty list or when the selection is already at that end.
    /// </summary>
    public bool RelativeNav(Direction_4Way direction) {
        if (orderedCardList == null || orderedCardList.Count == 0) {
            return false;
        }

        // From index 3 in a list of 4, Down clamps to 3 and nothing moves; from -1, Up clamps to 0
        // and selects the first card.
        int nextIndex = Mathf.Clamp(selectedCardIndex + (direction == Direction_4Way.Down ? 1 : -1), 0, orderedCardList.Count - 1);
        if (nextIndex == selectedCardIndex) {
            return false;
        }

        RequestSelectOrUnselect(null, 0, nextIndex, false);
        return true;
    }

    /// <summary>
    /// Selects the card at index plus offset after deselecting the previous one; out-of-range
    /// targets change nothing. With unselect true, the index moves but no card ends up selected.
    /// </summary>
    public void RequestSelectOrUnselect(object requestedInfo, int offset, int index, bool unselect) {
        int targetIndex = index + offset;
        if (orderedCardList == null || targetIndex < 0 || targetIndex >= orderedCardList.Count) {
            return;
        }

        if (selectedCard != null) {
            selectedCard.Select(false);
        }

        selectedCardIndex = targetIndex;
        selectedCard = unselect ? null : orderedCardList[targetIndex];
        if (selectedCard != null) {
            selectedCard.Select(true);
        }
    }

    /// <summary>
    /// Only toggles the card's active state; layout offsets and orderedCardList stay as they were
    /// until the next HardRefresh.
    /// </summary>
    public void RequestShow(LogCatDeets requestedInfo) {
        LogEntryCard entryCard = logEntryPool.activeCards.Find(cardUI => cardUI.currentLogEntryInfo == requestedInfo.logEntryInfo);
        if (entryCard != null) {
            entryCard.gameObject.SetActive(true);
        }
    }

    public void RequestHide(LogCatDeets requestedInfo) {
        LogEntryCard entryCard = logEntryPool.activeCards.Find(cardUI => cardUI.currentLogEntryInfo == requestedInfo.logEntryInfo);
        if (entryCard != null) {
            entryCard.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same first-frame guard as the cancel check in ProcessInput.
    /// </summary>
    public void TryCloseMenu() {
        if (inputJustEnabled == false) {
            Close(true);
        }
    }

    /// <summary>The log's view that the game scene held: its scroll view and entry container, and the entry and day card prefabs.</summary>
    public static LogUI CreateView(Transform parent) {
        var menu = CreatePart<LogUI>("LogUI", parent);
        menu.canvasGroup = menu.gameObject.AddComponent<CanvasGroup>();
        menu.myCanvas = menu.gameObject.AddComponent<Canvas>();
        menu.myRaycaster = menu.gameObject.AddComponent<GraphicRaycaster>();
        menu.menuType = CarouselMenuType.Log;
        // Both fields point at one RectTransform, so cards are parented directly under the scroll
        // view.
        menu.scrollView = menu.entryContainer = CreatePart<RectTransform>("ScrollView", menu.transform);
        // The card templates are created under parent rather than inside the menu.
        menu.entryCardPrefab = LogEntryCard.CreateView(parent);
        menu.categoryCardPrefab = LogCategoryCard.CreateView(parent);
        return menu;
    }
}
