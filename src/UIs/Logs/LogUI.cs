using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class LogUI : CarouselMenu {
    public Dictionary<int, List<LogEntryInfo>> allLogEntries;

    public class LogEntryInfo {
        public int id {
            get {
                return (dayRecieved * 100000) + timestamp;
            }
        }
        public List<NarrativeEntryData> entries;
        public int timestamp;
        public bool useShortHand;
        public int dayRecieved;
        public NarrativeEntryData narrativeEntry;
        public DateTime entryDateTime;
        public DateTime GAME_START_TIME {
            get {
                return CartridgeData.INITIAL_SPAWN_TIME;
            }
        }

        public string gameTime {
            get {
                return entryDateTime.TimeString();
            }
        }
        public string gameTimeShortHand {
            get {
                return String.Format("{0} {1}", dayRecieved, gameTime);
            }
        }
    }

    public class LogCategoryInfo {
        public int day;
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
    public float offsetY;

    public CardUIPool<LogEntryCard, LogUI.LogEntryInfo> logEntryPool;
    public CardUIPool<LogCategoryCard, LogUI.LogCategoryInfo> logCategoryPool;

    public Dictionary<int, bool> collapsedLogEntryCards;
    public Dictionary<int, bool> collapsedCategoryCards;

    public Dictionary<LogCategoryCard, List<LogEntryCard>> currentlyDrawnCards;

    public HashSet<int> newFlagCategories;
    public HashSet<int> newFlagEntries;
    public int newEntryCount {
        get {
            return newFlagEntries.Count;
        }
    }

    public float leftJoystickStartTime;
    public bool leftJoystickUseShortWait;
    public Direction_4Way lastLeftStickDirection;

    public int selectedCardIndex;
    public List<ISelectable> orderedCardList;
    public ISelectable selectedCard;

    public LogEntryInfo hoveredEntryCard { get; set; }
    public LogCategoryInfo hoveredCategoryCard { get; set; }

    public LogEntryInfo selectedEntryCard { get; set; }
    public LogCategoryInfo selectedCategoryCard { get; set; }

    public override void Start() {
        base.Start();
        logEntryPool = new CardUIPool<LogEntryCard, LogUI.LogEntryInfo>(entryCardPrefab, 10, 0);
        logEntryPool.Init(this);
        logCategoryPool = new CardUIPool<LogCategoryCard, LogCategoryInfo>(categoryCardPrefab, 10, 0);
        logCategoryPool.Init(this);
        collapsedLogEntryCards = new Dictionary<int, bool>();
        collapsedCategoryCards = new Dictionary<int, bool>();
        newFlagCategories = new HashSet<int>();
        newFlagEntries = new HashSet<int>();
        currentlyDrawnCards = new Dictionary<LogCategoryCard, List<LogEntryCard>>();
    }

    public override void SoftRefresh() {
        HardRefresh();
    }

    public override void HardRefresh() {
        // Destroy Existing Cards
        // Draw this days cards and categories, sorted by most recent __ end of day
        logEntryPool.ClearAllCards();
        logCategoryPool.ClearAllCards();
        currentlyDrawnCards.Clear();
        offsetY = 0;
        List<int> allDays = new List<int>();
        GameManager gameManager = GameManager.Instance;
        Recipe lastEquippedTicketTape = gameManager.GetLastEquipped<Recipe>(Equipment.Type.TicketTape);
        if (lastEquippedTicketTape != null) {
            allLogEntries = new Dictionary<int, List<LogEntryInfo>>(); //key = day, List<LogEntryInfo> entries on that day
            foreach (KeyValuePair<int, List<NarrativeEntryData>> narrativePair in gameManager.narrativeLog.log) {
                int day = narrativePair.Key;
                allDays.Add(day);
                List<NarrativeEntryData> entriesForDay = narrativePair.Value; //These are sorted already

                List<LogEntryInfo> narViews = new List<LogEntryInfo>(); //all the entries for a day, which are displayed after the category is clicked
                LogEntryInfo curLogEntry = null;

                for (int index = 0; index < entriesForDay.Count; index++) {
                    NarrativeEntryData data = entriesForDay[index];
                    DateTime curEntryDateTime = CartridgeData.GetFilledDateTime(data.timestampString);
                    TimeSpan timeDifference = index > 0 ? (curEntryDateTime - entriesForDay[index - 1].CachedDateTime).Duration() : TimeSpan.MaxValue;

                    if (timeDifference.TotalHours < 1 && lastEquippedTicketTape.id != 17) { //Lite Version of TTape
                        curLogEntry.entries.Add(data);
                    } else {
                        curLogEntry = new LogEntryInfo() {
                            entries = new List<NarrativeEntryData> { data },
                            narrativeEntry = data,
                            timestamp = int.Parse(data.timestampString),
                            useShortHand = false,
                            dayRecieved = lastEquippedTicketTape.id != 17 ? day : (int) curEntryDateTime.Day,
                            entryDateTime = curEntryDateTime,
                        };
                        narViews.Add(curLogEntry);
                    }
                }

                allLogEntries[day] = narViews;
            }

            allDays.SortAsList(new Comparison<int>((int a, int b) => b.CompareTo(a)));

            List<ISelectable> visibleCellsList = new List<ISelectable>();

            for (int i = 0; i < allDays.Count; i++) {
                List<LogEntryInfo> narViews = allLogEntries[allDays[i]];
                narViews.SortAsList((a, b) => b.id.CompareTo(a.id));

                LogCategoryInfo logCategoryCardInfo = new LogCategoryInfo();
                logCategoryCardInfo.day = allDays[i];
                LogCategoryCard categoryCard = logCategoryPool.GetCard(logCategoryCardInfo);
                categoryCard.cardRectTransform.SetParent(entryContainer, false);
                categoryCard.cardRectTransform.anchoredPosition = Vector2.down * offsetY;
                offsetY += categoryCard.cardRectTransform.rect.height;

                visibleCellsList.Add(categoryCard);

                bool categoryCollapsed = CardCollapsed(logCategoryCardInfo);
                List<LogEntryCard> collapsibleEntryCards = new List<LogEntryCard>();

                for (int idx = narViews.Count - 1; idx >= 0; idx--) {
                    LogEntryCard entryCard = logEntryPool.GetCard(narViews[idx]);

                    entryCard.cardRectTransform.SetParent(entryContainer, false);

                    entryCard.cardRectTransform.localPosition = new Vector2(
                        entryCard.cardRectTransform.localPosition.x,
                        -offsetY
                    );

                    if (!categoryCollapsed) {
                        entryCard.cardRectTransform.gameObject.SetActive(true);
                        offsetY = offsetY + entryCard.cardRectTransform.rect.height + spacing;
                        visibleCellsList.Add(entryCard);
                    } else {
                        entryCard.cardRectTransform.gameObject.SetActive(false);
                    }
                    collapsibleEntryCards.Add(entryCard);
                }

                currentlyDrawnCards[categoryCard] = collapsibleEntryCards;
            }

            orderedCardList = visibleCellsList;
            orderedCardList.ForEach(cellUI => cellUI.SetNavigation());
            cellParent.rectTransform = entryContainer;
            cellParent.Setup(mainMenu);
        }
        SetCardSelected();
        inputJustEnabled = true;
        selectedCardIndex = orderedCardList != null ? orderedCardList.IndexOf(selectedCard) : -1;
    }

    public override void Open() {
        base.Open();
    }
    public override void OnOpen() {
        SetCardSelected();

        UIActive = true;
        HardRefresh();
    }

    public override void Close(bool closeCarousel = false) {
        dontDestroy = false;
        base.Close(closeCarousel);
    }

    public void ScrollToSelected(RectTransform selectedRect, float selectedHeight) {
        float contentHeight = entryContainer.rect.height - containerHeight;
        float min = 0;
        float max = contentHeight;
        scrollView.rect.height.Clamp(min, max);
    }

    public void SetCardSelected() {
        LogEntryInfo oldSelected = selectedEntryCard;

        if (selectedCard is LogEntryCard entryCard) {
            SetEntrySelected(entryCard.data);
        } else if (selectedCard is LogCategoryCard categoryCard) {
            SetCategorySelected(categoryCard.data);
        }

        if (oldSelected != selectedEntryCard) {
            TryRemoveNewFlag(selectedEntryCard);
        }
    }

    public void SetEntrySelected(LogUI.LogEntryInfo selectedEntry) {
        LogCategoryInfo categoryInfo = logCategoryPool.GetCardDeepIsActiveCheck(cardUI => cardUI.data.day == selectedEntry.dayRecieved);
        selectedEntryCard = selectedEntry;
        selectedCategoryCard = categoryInfo;
        cardPreview.SetEntry(selectedEntryCard);
        cardPreview.SetCategory(selectedCategoryCard);
    }

    public void SetEntryHovered(LogEntryInfo hoveredEntry) {
        LogCategoryInfo categoryInfo = logCategoryPool.GetCardDeepIsActiveCheck(cardUI => cardUI.data.day == hoveredEntry.dayRecieved);
        hoveredEntryCard = hoveredEntry;
        hoveredCategoryCard = categoryInfo;
    }

    public void SetCategorySelected(LogCategoryInfo selectedCategory) {
        selectedCategoryCard = selectedCategory;
        cardPreview.SetCategory(selectedCategory);
    }

    public void SetCategoryHovered(LogCategoryInfo hoveredCategory) {
        hoveredCategoryCard = hoveredCategory;
    }

    public void TryRemoveNewFlag(LogEntryInfo logEntry) {
        if (logEntry == null) {
            return;
        }

        LogCategoryInfo categoryInfo = logCategoryPool.GetCardDeepIsActiveCheck(cardUI => {
            bool checkDay = cardUI.data.day == logEntry.dayRecieved;
            return checkDay;
        });

        if (newFlagEntries.Contains(logEntry.id)) {
            newFlagEntries.Remove(logEntry.id);
        }

        if (categoryInfo != null) {
            bool containedCategory = newFlagCategories.Contains(categoryInfo.day);
            bool containedEntry = newFlagEntries.Contains(logEntry.id);

            if (containedCategory == true && containedEntry == false) {
                if (newFlagCategories.Contains(categoryInfo.day)) {
                    newFlagCategories.Remove(categoryInfo.day);
                }
            }
        }
    }

    public void ToggleCollapse(LogEntryInfo card) {
        bool isCollapsed = CardCollapsed(card);

        if (!collapsedCategoryCards.DoesKeyExist(hoveredCategoryCard.day.GetHashCode())) {
            ToggleCollapse(hoveredCategoryCard);
        }

        if (collapsedLogEntryCards.DoesKeyExist(selectedEntryCard.id)) {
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

    public bool CardCollapsed(LogEntryInfo card) {
        if (collapsedLogEntryCards.DoesKeyExist(card.id)) {
            return collapsedLogEntryCards[card.id];
        }

        return true;
    }

    public void ToggleCollapse(LogCategoryInfo card) {
        if (CardCollapsed(card)) {
            ExpandSelected();
        } else {
            CollapseSelected();
        }

        HardRefresh();
    }

    public bool CardCollapsed(LogCategoryInfo card) {
        bool isCollapsed = false;

        if (collapsedCategoryCards.DoesKeyExist(card.day)) {
            isCollapsed = collapsedCategoryCards[card.day];
        }

        return isCollapsed;
    }

    public bool CardCollapsed(ISelectable card) {
        bool isCollapsed = false;

        if (card is LogEntryCard entryCard) {
            isCollapsed = CardCollapsed(entryCard.data);
        } else if (card is LogCategoryCard categoryCard) {
            isCollapsed = CardCollapsed(categoryCard.data);
        }

        return isCollapsed;
    }

    public void ExpandSelected() {
        if (selectedEntryCard != null) {
            if (!newFlagCategories.Contains(selectedEntryCard.dayRecieved)) { //always show unexpanded
                newFlagEntries.Add(selectedEntryCard.id);
            }

            LogCategoryInfo selectedCategory = logCategoryPool.GetCardDeepIsActiveCheck(cardUI => cardUI.data.day == selectedEntryCard.dayRecieved);

            collapsedLogEntryCards[selectedEntryCard.id] = false;
            if (selectedCategory != null) {
                collapsedCategoryCards[selectedCategory.day] = false;
            }
        }

        if (selectedCategoryCard != null) {
            collapsedCategoryCards[selectedCategoryCard.day] = false;
        }
    }

    public void CollapseSelected() {
        if (selectedEntryCard != null) {
            collapsedLogEntryCards[selectedEntryCard.id] = true;
        }

        if (selectedCategoryCard != null) {
            List<LogEntryCard> entryCards = logEntryPool.GetAllAllocatedCardsDeepIsActiveCheck(
                cardUI => selectedCategoryCard.day == cardUI.data.dayRecieved
            );

            collapsedCategoryCards[selectedCategoryCard.day] = true;
            for (int i = 0; i < entryCards.Count; i++) {
                int entryId = entryCards[i].data.id;
                if (collapsedLogEntryCards.DoesKeyExist(entryId)) {
                    collapsedLogEntryCards[entryId] = true;
                } else {
                    collapsedLogEntryCards.Add(entryId, true);
                }
            }
        }
    }

    public override void ProcessInput() {
        if ((InputManager.Close.GetButtonDown() && inputJustEnabled == false) || InputManager.Pause.GetButtonDown()) {
            MenuManager.Instance.Close();
        }

        inputJustEnabled = false;

        ProcessJoystick();
        ProcessButtons();
    }

    public void ProcessJoystick() {
        float vertical = InputManager.Vertical.GetAxis();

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
                if (InputManager.Vertical.GetAxisDown()) {
                    leftJoystickUseShortWait = true;
                    firstInput = true;

                    leftJoystickStartTime = Time.time;
                    lastLeftStickDirection = direction;
                }
            }
        } else {
            leftJoystickUseShortWait = true;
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

        if (!JoystickNavigationHandler.NavigationInProgress && direction != Direction_4Way.None) {
            if (JoystickNavigationHandler.RelativeNav(direction)) {
                SetCardSelected();
                SoundManager.PlayClick();
            }
        }
    }

    public void ProcessButtons() {
        // SETUP
        List<ActionElementMap> actionMaps = new List<ActionElementMap>();

        // DEFAULT OPTIONS
        actionMaps.Add(InputManager.Select.GetActiveController().isKBM ? InputManager.LeftClick : InputManager.Select.GetActionElementMaps()[0]);

        // AFFIX CLICK IF APPLICABLE
        if (selectedEntryCard != null || selectedCategoryCard != null) {
            if (selectedEntryCard != null) {
                if (CardCollapsed(selectedEntryCard) == false)
                    actionMaps.Add(InputManager.LeftClick);
            } else if (selectedCategoryCard != null) {
                if (CardCollapsed(selectedCategoryCard) == false)
                    actionMaps.Add(InputManager.LeftClick);
            }
        }

        // DRAW
        InputManager.buttonHelpWithExitUI.SetButtonHelp_MapMultiple(actionMaps);
    }

    public void TryCloseMenu() {
        if (mainMenu.inputJustEnabled == false) {
            MenuManager.Instance.Close();
        }
    }
}
