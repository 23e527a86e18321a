/*
 * Builds a scrolling journal of quest tasks grouped by category. Open rebuilds allTasks from the
 * quest system's active and completed ids, always seeding the STORED and DEBUG lists, then calls
 * the base Refresh and Open. The refresh overrides clear both card pools and redraw one category
 * card per key, followed by that category's entry cards, and record them in currentlyDrawnCards.
 * HardRefresh also rebuilds orderedCardList, the flat order that selection and ScrollToSelected
 * work from. Collapse and new-flag state live in dictionaries and sets keyed by category label or
 * quest id, so they outlast each redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class JournalUI : CarouselMenu
{
    /// <summary>
    /// Set in Awake, so it points at the most recently woken JournalUI.
    /// </summary>
    public static JournalUI instance;

    public void Awake() {
        instance = this;
    }

    /// <summary>
    /// Rebuilt on each Open. Both refresh methods index the STORED and DEBUG keys without checks,
    /// so they need Open to have filled this first.
    /// </summary>
    public Dictionary<string, List<JournalUI.TaskEntryInfo>> allTasks;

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
    public JournalTaskEntryCard entryCardPrefab;

    [SerializeField]
    public JournalCategoryCard categoryCardPrefab;

    [SerializeField]
    public RectTransform scrollView;

    [SerializeField]
    public RectTransform entryContainer;

    [Space(10f)]
    [SerializeField]
    public JournalTaskDetailPanel detailPanel;

    /// <summary>
    /// Both pools are created in Start and place their cards under entryContainer, so category and
    /// entry cards share one container.
    /// </summary>
    public CardUIPool<JournalTaskEntryCard, JournalUI.TaskEntryInfo> entryPool;
    public CardUIPool<JournalCategoryCard, JournalUI.TaskCategoryInfo> categoryPool;
    public float offsetY;
    /// <summary>
    /// Keyed by quest id. The refreshes expand an entry with the negated value, and ExpandSelected
    /// and CollapseSelected test only whether the key is present.
    /// </summary>
    public Dictionary<int, bool> collapsedEntryCards = new Dictionary<int, bool>();
    /// <summary>
    /// A label with no key counts as expanded; ToggleCollapse adds the key as true on the first
    /// toggle.
    /// </summary>
    public Dictionary<string, bool> collapsedCategoryCards = new Dictionary<string, bool>();
    /// <summary>
    /// Maps each drawn category card to the entry cards kept under it. It is cleared at the start
    /// of every refresh.
    /// </summary>
    public Dictionary<JournalCategoryCard, List<JournalTaskEntryCard>> currentlyDrawnCards = new Dictionary<JournalCategoryCard, List<JournalTaskEntryCard>>();
    public HashSet<string> newFlagCategories = new HashSet<string>();
    public HashSet<int> newFlagEntries = new HashSet<int>();
    public JournalUI.TaskEntryInfo _hoveredEntryCard;
    public JournalUI.TaskCategoryInfo _hoveredCategoryCard;
    public JournalUI.TaskEntryInfo _selectedEntryCard;
    public JournalUI.TaskCategoryInfo _selectedCategoryCard;
    public float leftJoystickStartTime;
    public bool leftJoystickUseShortWait;
    public Direction_4Way lastLeftStickDirection;
    /// <summary>
    /// HardRefresh adds one for every card it appends and does not reset it; OnOpen sets it back to
    /// 0.
    /// </summary>
    public int selectedCardIndex;
    /// <summary>
    /// Holds each category card followed by its kept entry cards, in draw order. HardRefresh
    /// rebuilds it, while SoftRefresh leaves it and selectedCard untouched.
    /// </summary>
    public List<ISelectable> orderedCardList = new List<ISelectable>();
    public ISelectable selectedCard;
    public const string STORED_CATEGORY = "STORED";
    public const string DEBUG_CATEGORY = "DEBUG";
    /// <summary>
    /// Set to -1 on Open and copied from selectedCardIndex whenever the selected card is expanded
    /// or collapsed.
    /// </summary>
    public int currentTask;
    public int maxCompletedTaskCount;
    public int defaultMaxCompletedTaskCount;
    public float entryCardSpacing;
    public float categoryCardSpacing;

    public string CurrentVersion
    {
        get
        {
            return Application.version;
        }
    }

    public PlayerQuestSystem currentInfoData
    {
        get
        {
            return PlayerQuestSystem.instance;
        }
    }

    public int newEntryCount
    {
        get
        {
            return newFlagEntries.Count;
        }
    }

    public TaskEntryInfo hoveredEntryCard
    {
        get
        {
            return this._hoveredEntryCard;
        }
        set
        {
            this._hoveredEntryCard = value;
        }
    }

    public TaskCategoryInfo hoveredCategoryCard
    {
        get
        {
            return this._hoveredCategoryCard;
        }
        set
        {
            this._hoveredCategoryCard = value;
        }
    }

    public TaskEntryInfo selectedEntryCard
    {
        get
        {
            return this._selectedEntryCard;
        }
        set
        {
            this._selectedEntryCard = value;
        }
    }

    public TaskCategoryInfo selectedCategoryCard
    {
        get
        {
            return this._selectedCategoryCard;
        }
        set
        {
            this._selectedCategoryCard = value;
        }
    }

    /// <summary>
    /// The pools need the prefab and container fields already assigned, so this runs before the
    /// base Start.
    /// </summary>
    public override void Start()
    {
        this.entryPool = new CardUIPool<JournalTaskEntryCard, TaskEntryInfo>(entryCardPrefab, entryContainer);
        this.categoryPool = new CardUIPool<JournalCategoryCard, TaskCategoryInfo>(this.categoryCardPrefab, this.entryContainer);
        base.Start();
    }

    /// <summary>
    /// Redraws every card from allTasks but keeps orderedCardList and selectedCard, then re-scrolls
    /// to the selection. SetCardSelected reads selectedCard, so a HardRefresh or OnOpen must
    /// already have set it.
    /// </summary>
    public override void SoftRefresh()
    {
        this.entryPool.HardClearCards();
        this.categoryPool.HardClearCards();
        this.currentlyDrawnCards.Clear();
        this.offsetY = 0f;
        // The copy is used only for the logged count.
        List<TaskEntryInfo> list = new List<TaskEntryInfo>(this.allTasks["STORED"]);
        Debug.Log("<color=purple><b>Stored Count</b></color> " + list.Count);
        List<TaskEntryInfo> list2 = new List<TaskEntryInfo>(this.allTasks["DEBUG"]);
        // The copy holds the same TaskEntryInfo objects, so clearing pinned here changes the
        // shared entries on every redraw.
        foreach (TaskEntryInfo ani in list2)
        {
            ani.pinned = false;
        }

        // Completed entries come first, then older timestamps first. Example: (completed, 5),
        // (open, 1), (completed, 2) sorts to (completed, 2), (completed, 5), (open, 1).
        list2.Sort((a, b) => a.completed == b.completed ? a.timestamp.CompareTo(b.timestamp) : b.completed.CompareTo(a.completed));
        List<string> list3 = new List<string>(this.allTasks.Keys);
        // Only the one fixed label is moved to the front. All other pairs compare equal, and
        // List.Sort is not stable, so their order is not guaranteed to match the dictionary's key
        // order.
        list3.Sort((a, b) => a == b ? 0 : (a == "Archipelago Speedrun" ? -1 : (b == "Archipelago Speedrun" ? 1 : 0)));
        foreach (string text in list3)
        {
            // In STORED, only entries whose stored flag is set are kept, and every kept entry card
            // is hidden.
            bool flag = text == "STORED";
            bool flag2 = text == "DEBUG";
            // A category card is drawn for every key, even when its list is empty.
            JournalCategoryCard journalCategoryCard = this.categoryPool.Request();
            TaskCategoryInfo taskCategoryInfo = new TaskCategoryInfo();
            taskCategoryInfo.label = text;
            journalCategoryCard.Set(taskCategoryInfo);
            List<JournalTaskEntryCard> list4 = new List<JournalTaskEntryCard>();
            this.currentlyDrawnCards.Add(journalCategoryCard, list4);
            // DEBUG draws its sorted copy; every other category draws its list in insertion order.
            if (flag2)
            {
                foreach (TaskEntryInfo taskEntryInfo in list2)
                {
                    JournalTaskEntryCard journalTaskEntryCard = this.entryPool.Request();
                    // The card is requested before the filter, and a filtered-out entry hands it
                    // straight back to the pool.
                    if (!flag || taskEntryInfo.stored)
                    {
                        journalTaskEntryCard.Set(taskEntryInfo);
                        list4.Add(journalTaskEntryCard);
                        // When the entry has a saved collapse state, visibility follows the
                        // category while expansion restores the saved value.
                        if (this.collapsedEntryCards.ContainsKey(taskEntryInfo.id))
                        {
                            if (flag || this.CardCollapsed(journalCategoryCard))
                            {
                                journalTaskEntryCard.Hide();
                            }
                            else
                            {
                                journalTaskEntryCard.Show();
                            }

                            journalTaskEntryCard.Expand(!this.collapsedEntryCards[taskEntryInfo.id]);
                        }
                        else if (flag || this.CardCollapsed(journalCategoryCard))
                        {
                            journalTaskEntryCard.Expand(true);
                            journalTaskEntryCard.Hide();
                        }
                        else
                        {
                            journalTaskEntryCard.Expand(false);
                            journalTaskEntryCard.Show();
                        }
                    }
                    else
                    {
                        this.entryPool.Release(journalTaskEntryCard);
                    }
                }
            }
            else
            {
                foreach (TaskEntryInfo taskEntryInfo2 in this.allTasks[text])
                {
                    JournalTaskEntryCard journalTaskEntryCard2 = this.entryPool.Request();
                    if (!flag || taskEntryInfo2.stored)
                    {
                        journalTaskEntryCard2.Set(taskEntryInfo2);
                        list4.Add(journalTaskEntryCard2);
                        if (this.collapsedEntryCards.ContainsKey(taskEntryInfo2.id))
                        {
                            if (flag || this.CardCollapsed(journalCategoryCard))
                            {
                                journalTaskEntryCard2.Hide();
                            }
                            else
                            {
                                journalTaskEntryCard2.Show();
                            }

                            journalTaskEntryCard2.Expand(!this.collapsedEntryCards[taskEntryInfo2.id]);
                        }
                        else if (flag || this.CardCollapsed(journalCategoryCard))
                        {
                            journalTaskEntryCard2.Expand(true);
                            journalTaskEntryCard2.Hide();
                        }
                        else
                        {
                            journalTaskEntryCard2.Expand(false);
                            journalTaskEntryCard2.Show();
                        }
                    }
                    else
                    {
                        this.entryPool.Release(journalTaskEntryCard2);
                    }
                }
            }
        }

        this.SetCardSelected();
    }

    /// <summary>
    /// Redraws like SoftRefresh but also rebuilds orderedCardList and resets the selection to its
    /// first card. After Open the list always has at least the STORED and DEBUG category cards, so
    /// index 0 exists.
    /// </summary>
    public override void HardRefresh()
    {
        this.entryPool.HardClearCards();
        this.categoryPool.HardClearCards();
        this.currentlyDrawnCards.Clear();
        this.orderedCardList.Clear();
        this.selectedCard = null;
        this.offsetY = 0f;
        List<TaskEntryInfo> list = new List<TaskEntryInfo>(this.allTasks["STORED"]);
        Debug.Log("Stored count " + list.Count);
        List<TaskEntryInfo> list2 = new List<TaskEntryInfo>(this.allTasks["DEBUG"]);
        foreach (TaskEntryInfo ani in list2)
        {
            ani.pinned = false;
        }

        list2.Sort((a, b) => a.completed == b.completed ? a.timestamp.CompareTo(b.timestamp) : b.completed.CompareTo(a.completed));
        List<string> list3 = new List<string>(this.allTasks.Keys);
        list3.Sort((a, b) => a == b ? 0 : (a == "Archipelago Speedrun" ? -1 : (b == "Archipelago Speedrun" ? 1 : 0)));
        foreach (string text in list3)
        {
            bool flag = text == "STORED";
            bool flag2 = text == "DEBUG";
            JournalCategoryCard journalCategoryCard = this.categoryPool.Request();
            // Counted before the card is appended, so the counter runs one ahead of the new card's
            // list index.
            this.selectedCardIndex++;
            this.orderedCardList.Add(journalCategoryCard);
            TaskCategoryInfo taskCategoryInfo = new TaskCategoryInfo();
            taskCategoryInfo.label = text;
            journalCategoryCard.Set(taskCategoryInfo);
            List<JournalTaskEntryCard> list4 = new List<JournalTaskEntryCard>();
            this.currentlyDrawnCards.Add(journalCategoryCard, list4);
            if (flag2)
            {
                foreach (TaskEntryInfo taskEntryInfo in list2)
                {
                    JournalTaskEntryCard journalTaskEntryCard = this.entryPool.Request();
                    if (!flag || taskEntryInfo.stored)
                    {
                        this.selectedCardIndex++;
                        this.orderedCardList.Add(journalTaskEntryCard);
                        journalTaskEntryCard.Set(taskEntryInfo);
                        list4.Add(journalTaskEntryCard);
                        if (this.collapsedEntryCards.ContainsKey(taskEntryInfo.id))
                        {
                            if (flag || this.CardCollapsed(journalCategoryCard))
                            {
                                journalTaskEntryCard.Hide();
                            }
                            else
                            {
                                journalTaskEntryCard.Show();
                            }

                            journalTaskEntryCard.Expand(!this.collapsedEntryCards[taskEntryInfo.id]);
                        }
                        else if (flag || this.CardCollapsed(journalCategoryCard))
                        {
                            journalTaskEntryCard.Expand(true);
                            journalTaskEntryCard.Hide();
                        }
                        else
                        {
                            journalTaskEntryCard.Expand(false);
                            journalTaskEntryCard.Show();
                        }
                    }
                    else
                    {
                        this.entryPool.Release(journalTaskEntryCard);
                    }
                }
            }
            else
            {
                foreach (TaskEntryInfo taskEntryInfo2 in this.allTasks[text])
                {
                    JournalTaskEntryCard journalTaskEntryCard2 = this.entryPool.Request();
                    if (!flag || taskEntryInfo2.stored)
                    {
                        this.selectedCardIndex++;
                        this.orderedCardList.Add(journalTaskEntryCard2);
                        journalTaskEntryCard2.Set(taskEntryInfo2);
                        list4.Add(journalTaskEntryCard2);
                        if (this.collapsedEntryCards.ContainsKey(taskEntryInfo2.id))
                        {
                            if (flag || this.CardCollapsed(journalCategoryCard))
                            {
                                journalTaskEntryCard2.Hide();
                            }
                            else
                            {
                                journalTaskEntryCard2.Show();
                            }

                            journalTaskEntryCard2.Expand(!this.collapsedEntryCards[taskEntryInfo2.id]);
                        }
                        else if (flag || this.CardCollapsed(journalCategoryCard))
                        {
                            journalTaskEntryCard2.Expand(true);
                            journalTaskEntryCard2.Hide();
                        }
                        else
                        {
                            journalTaskEntryCard2.Expand(false);
                            journalTaskEntryCard2.Show();
                        }
                    }
                    else
                    {
                        this.entryPool.Release(journalTaskEntryCard2);
                    }
                }
            }
        }

        // The first card is the category card of the first sorted key.
        this.selectedCard = this.orderedCardList[0];
        this.SetCardSelected();
    }

    /// <summary>
    /// Opening twice is ignored. Otherwise the task data is rebuilt from the quest system, the
    /// cards are drawn, and then hover, selection and joystick state are cleared before the base
    /// Open.
    /// </summary>
    public override void Open()
    {
        if (this.isOpen)
        {
            return;
        }

        // STORED and DEBUG are created up front so the refreshes can index them even when no quest
        // falls into them.
        this.allTasks = new Dictionary<string, List<TaskEntryInfo>> { { STORED_CATEGORY, new List<TaskEntryInfo>() }, { DEBUG_CATEGORY, new List<TaskEntryInfo>() } };
        // Active ids come first, then completed ids. An id present in both lists yields two
        // entries, and completion is decided only by membership in completedQuestIds.
        foreach (int questId in this.currentInfoData.activeQuestIds.Concat(this.currentInfoData.completedQuestIds))
        {
            TaskEntryInfo task = new TaskEntryInfo { questData = this.currentInfoData.IdToQuestData(questId), completed = this.currentInfoData.completedQuestIds.Contains(questId), lastModifiedInVersion = this.CurrentVersion };
            // A quest whose category is null or empty lands in STORED, where the refresh keeps it
            // only if its stored flag is set.
            if (!this.allTasks.ContainsKey(task.category)) this.allTasks[task.category] = new List<TaskEntryInfo>();
            this.allTasks[task.category].Add(task);
        }
        base.Refresh();
        // Stays set while the journal is open; Close clears it.
        QuestLogUI.joystickMoveBlock = true;
        this.currentTask = -1;
        this.detailPanel.currentInfo = null;
        this.hoveredEntryCard = null;
        this.selectedEntryCard = null;
        this.hoveredCategoryCard = null;
        this.selectedCategoryCard = null;
        this.leftJoystickStartTime = 0f;
        this.leftJoystickUseShortWait = false;
        this.lastLeftStickDirection = Direction_4Way.None;
        base.Open();
    }

    /// <summary>
    /// Selects the first card in orderedCardList, so a refresh must have filled that list before
    /// the menu reaches this point.
    /// </summary>
    public override void OnOpen()
    {
        this.selectedCard = this.orderedCardList[0];
        this.selectedCardIndex = 0;
        this.selectedCard.Select(true);
        // Any failure while setting the close button's tooltip, such as a missing
        // MouseInteraction, is only logged.
        try
        {
            this.closeButton.GetComponent<MouseInteraction>().SetTooltip("ABCDEFG");
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }

    /// <summary>
    /// Only the entry pool is cleared here; category cards stay until the next refresh clears them.
    /// </summary>
    public override void Close(bool closeCarousel = false)
    {
        if (!this.isOpen)
        {
            return;
        }

        this.hoveredEntryCard = null;
        this.selectedEntryCard = null;
        QuestLogUI.joystickMoveBlock = false;
        this.entryPool.HardClearCards();
        this.detailPanel.Close();
        base.Close(false);
    }

    /// <summary>
    /// Moves entryContainer so that the given card lies inside the scroll view. Each rect's
    /// position is treated as its centre, and local heights are multiplied by the canvas y scale to
    /// match world positions.
    /// </summary>
    public void ScrollToSelected(RectTransform selectedRect, float selectedHeight)
    {
        float num = base.GetComponentInParent<Canvas>().transform.localScale.y;
        // A card taller than the viewport is placed from its centre minus half the viewport, then
        // clamped against the scroll view's y on either branch.
        if (selectedHeight > this.scrollView.rect.height)
        {
            float num2 = selectedRect.position.y - this.scrollView.rect.height / 2f * num;
            if (num2 > this.scrollView.position.y)
            {
                num2 = this.scrollView.position.y;
            }
            else
            {
                num2 += selectedHeight * num;
                if (num2 < this.scrollView.position.y)
                {
                    num2 = this.scrollView.position.y;
                }
            }

            this.entryContainer.position = new Vector3(this.entryContainer.position.x, num2, this.entryContainer.position.z);
            return;
        }

        // This branch runs when the card's top edge is above the viewport's top edge. Example:
        // scale 1, view centre 0, height 600, card centre 350, height 100: top 400 > 300, so num3
        // is -100 and the container moves down 100, aligning the card's top with the viewport's.
        if (selectedRect.position.y + selectedHeight / 2f * num > this.scrollView.position.y + this.scrollView.rect.height / 2f * num)
        {
            Debug.Log("Below bottom");
            float num3 = this.scrollView.position.y + this.scrollView.rect.height / 2f * num - (selectedRect.position.y + selectedHeight / 2f * num);
            this.entryContainer.position = new Vector3(this.entryContainer.position.x, this.entryContainer.position.y + num3, this.entryContainer.position.z);
            return;
        }

        // Mirrors the case above: when the card's bottom edge is below the viewport's bottom, the
        // container moves up by the gap.
        if (selectedRect.position.y - selectedHeight / 2f * num < this.scrollView.position.y - this.scrollView.rect.height / 2f * num)
        {
            Debug.Log("Above top");
            float num4 = this.scrollView.position.y - this.scrollView.rect.height / 2f * num - (selectedRect.position.y - selectedHeight / 2f * num);
            this.entryContainer.position = new Vector3(this.entryContainer.position.x, this.entryContainer.position.y + num4, this.entryContainer.position.z);
        }
    }

    /// <summary>
    /// The viewport is 600 high for a category card and 670 for an entry card. The size is set
    /// first so that ScrollToSelected measures against the new height.
    /// </summary>
    public void SetCardSelected()
    {
        Debug.Log("Top the selected card is... " + this.selectedCard.gameObject.name);
        if (this.selectedCard.myCardType == ISelectable.CardType.Category)
        {
            this.scrollView.sizeDelta = new Vector2(this.scrollView.rect.width, 600f);
        }
        else
        {
            this.scrollView.sizeDelta = new Vector2(this.scrollView.rect.width, 670f);
        }

        this.ScrollToSelected(this.selectedCard.GetRect(), this.selectedCard.GetHeight());
    }

    /// <summary>
    /// Selecting the entry already selected (same id) does nothing. Otherwise the entry's new flag
    /// is cleared, any open ActionMenu is cancelled, and the detail panel opens on the entry.
    /// </summary>
    public void SetEntrySelected(TaskEntryInfo selectedEntry)
    {
        if (this.selectedEntryCard != null && this.selectedEntryCard.id == selectedEntry.id)
        {
            return;
        }

        this.selectedEntryCard = selectedEntry;
        this.detailPanel.currentInfo = selectedEntry;
        this.newFlagEntries.Remove(selectedEntry.id);
        this.TryRemoveNewFlag(selectedEntry);
        this.TryCloseMenu();
        this.detailPanel.Open();
    }

    public void LeftClickSelectTask(JournalTaskEntryCard card)
    {
        this.SetEntrySelected(card.currentInfo);
    }

    public void RightClickSelectTask(JournalTaskEntryCard card)
    {
        this.TogglePinnedTask(card.currentInfo);
    }

    /// <summary>
    /// Compares by reference, not by id.
    /// </summary>
    public void SetEntryHovered(TaskEntryInfo hoveredEntry)
    {
        if (this.hoveredEntryCard == hoveredEntry)
        {
            return;
        }

        this.hoveredEntryCard = hoveredEntry;
    }

    /// <summary>
    /// Compares by label. The category's new flag is cleared, and the detail panel closes.
    /// </summary>
    public void SetCategorySelected(TaskCategoryInfo selectedCategory)
    {
        if (this.selectedCategoryCard != null && this.selectedCategoryCard.label == selectedCategory.label)
        {
            return;
        }

        this.selectedCategoryCard = selectedCategory;
        this.newFlagCategories.Remove(selectedCategory.label);
        this.detailPanel.Close();
    }

    public void SetCategoryHovered(TaskCategoryInfo hoveredCategory)
    {
        if (this.hoveredCategoryCard == hoveredCategory)
        {
            return;
        }

        this.hoveredCategoryCard = hoveredCategory;
    }

    /// <summary>
    /// The category's new flag is removed only once no entry in that category still has one.
    /// Example: with entries 3 and 7 both flagged, clearing 3 returns early at 7 and the category
    /// stays flagged.
    /// </summary>
    public void TryRemoveNewFlag(TaskEntryInfo entry)
    {
        if (this.newFlagEntries.Contains(entry.id))
        {
            this.newFlagEntries.Remove(entry.id);
        }

        string category = entry.category;
        List<TaskEntryInfo> list;
        if (this.allTasks.TryGetValue(category, out list))
        {
            foreach (TaskEntryInfo taskEntryInfo in list)
            {
                if (this.newFlagEntries.Contains(taskEntryInfo.id))
                {
                    return;
                }
            }
        }

        if (this.newFlagCategories.Contains(category))
        {
            this.newFlagCategories.Remove(category);
        }
    }

    /// <summary>
    /// Flips pinned on the first entry with a matching id in any category, then refreshes. An
    /// unmatched id still triggers the refresh.
    /// </summary>
    public void TogglePinnedTask(TaskEntryInfo info)
    {
        foreach (TaskEntryInfo taskEntryInfo in this.allTasks.Values.SelectMany(l => l))
        {
            if (info.id == taskEntryInfo.id)
            {
                taskEntryInfo.pinned = !taskEntryInfo.pinned;
                break;
            }
        }

        this.Refresh(false);
    }

    /// <summary>
    /// Searches only the DEBUG list; stored is what makes an entry visible under STORED.
    /// </summary>
    public void ToggleStoredTask(TaskEntryInfo info)
    {
        foreach (TaskEntryInfo taskEntryInfo in this.allTasks["DEBUG"])
        {
            if (info.id == taskEntryInfo.id)
            {
                taskEntryInfo.stored = !taskEntryInfo.stored;
                break;
            }
        }

        this.Refresh(false);
    }

    /// <summary>
    /// The first toggle of a label collapses it; later toggles flip the stored value.
    /// </summary>
    public void ToggleCollapse(TaskCategoryInfo card)
    {
        if (this.collapsedCategoryCards.ContainsKey(card.label))
        {
            this.collapsedCategoryCards[card.label] = !this.collapsedCategoryCards[card.label];
            return;
        }

        this.collapsedCategoryCards.Add(card.label, true);
    }

    public bool CardCollapsed(TaskCategoryInfo card)
    {
        return this.collapsedCategoryCards.ContainsKey(card.label) && this.collapsedCategoryCards[card.label];
    }

    /// <summary>
    /// Returns false for anything that is not a JournalCategoryCard.
    /// </summary>
    public bool CardCollapsed(ISelectable card)
    {
        return (card as JournalCategoryCard != null) && (card as JournalCategoryCard) != null && this.collapsedCategoryCards.ContainsKey((card as JournalCategoryCard).currentInfo.label) && this.collapsedCategoryCards[(card as JournalCategoryCard).currentInfo.label];
    }

    /// <summary>
    /// A category card expands only if it is collapsed. An entry card expands only if its id has no
    /// saved collapse state.
    /// </summary>
    public void ExpandSelected()
    {
        Debug.Log("You expanded the selected card.");
        if (this.selectedCard.myCardType == ISelectable.CardType.Category && this.CardCollapsed(this.selectedCard))
        {
            this.selectedCard.Expand(true);
        }
        else if (this.selectedCard.myCardType == ISelectable.CardType.Entry && !this.collapsedEntryCards.ContainsKey((this.selectedCard as JournalTaskEntryCard).currentInfo.id))
        {
            this.selectedCard.Expand(true);
        }

        this.currentTask = this.selectedCardIndex;
    }

    /// <summary>
    /// A category card collapses only if it is expanded. An entry card collapses only if its id has
    /// a saved collapse state.
    /// </summary>
    public void CollapseSelected()
    {
        Debug.Log("You collapsed the selected card.");
        if (this.selectedCard.myCardType == ISelectable.CardType.Category && !this.CardCollapsed(this.selectedCard))
        {
            this.selectedCard.Expand(false);
        }
        else if (this.selectedCard.myCardType == ISelectable.CardType.Entry && this.collapsedEntryCards.ContainsKey((this.selectedCard as JournalTaskEntryCard).currentInfo.id))
        {
            this.selectedCard.Expand(false);
        }

        this.currentTask = this.selectedCardIndex;
    }

    public override void ProcessInput()
    {
        ProcessJoystick();
        ProcessButtons();
    }

    public void ProcessJoystick()
    {
    }

    public void ProcessButtons()
    {
    }

    /// <summary>
    /// Sends MenuCancel to an ActionMenu on this same object when that menu is open.
    /// </summary>
    public void TryCloseMenu()
    {
        if (base.GetComponent<ActionMenu>().isOpen)
        {
            base.GetComponent<ActionMenu>().OnButton(InputActions.MenuCancel.ToString());
        }
    }

    /// <summary>The journal's view that the game scene held: the card prefabs, their container, the detail panel and the close button.</summary>
    public static JournalUI CreateView(Transform parent)
    {
        var menu = new GameObject("JournalUI").AddComponent<JournalUI>();
        menu.transform.SetParent(parent);
        menu.canvasGroup = menu.gameObject.AddComponent<CanvasGroup>();
        menu.myCanvas = menu.gameObject.AddComponent<Canvas>();
        menu.myRaycaster = menu.gameObject.AddComponent<UnityEngine.UI.GraphicRaycaster>();
        menu.menuType = CarouselMenuType.Journal;
        menu.scrollView = new GameObject("ScrollView").AddComponent<RectTransform>();
        menu.scrollView.gameObject.transform.SetParent(menu.transform);
        // The scroll view and the entry container are one RectTransform.
        menu.entryContainer = menu.scrollView;
        menu.entryCardPrefab = JournalTaskEntryCard.CreateView(parent);
        // The templates are kept inactive so the template objects themselves are not shown.
        menu.entryCardPrefab.gameObject.SetActive(false);
        menu.categoryCardPrefab = JournalCategoryCard.CreateView(parent);
        menu.categoryCardPrefab.gameObject.SetActive(false);
        menu.detailPanel = JournalTaskDetailPanel.CreateView(menu.transform);
        menu.closeButton = new GameObject("CloseButton", typeof(MouseInteraction));
        menu.closeButton.transform.SetParent(menu.transform);
        return menu;
    }

    /// <summary>
    /// Per-quest row data. id and category read through questData, so an entry needs questData set
    /// before either is used.
    /// </summary>
    public class TaskEntryInfo
    {
        public int timestamp;
        public QuestData questData;
        public bool completed;
        public bool pinned;
        public bool stored;
        public DateTime questStartDateTime;
        public Vector2 offsetInList;
        public bool expanded;
        public bool priority;
        public bool hover;
        public string lastModifiedInVersion;

        public int id
        {
            get
            {
                return this.questData.uniqueId;
            }
        }

        public string category
        {
            get
            {
                // An empty or null quest category maps to STORED.
                return string.IsNullOrEmpty(this.questData.category) ? "STORED" : this.questData.category;
            }
        }

        public DateTime GAME_START_TIME
        {
            get
            {
                return new DateTime(2000, 10, 9, 11, 22, 0);
            }
        }

        public string startTime
        {
            get
            {
                return "July 13, 2019 at Noon (TODO)";
            }
        }
    }

    /// <summary>
    /// Per-category card data. The refreshes fill in only label.
    /// </summary>
    public class TaskCategoryInfo
    {
        public string label;
        public int numOfTasks;
        public bool expanded;
        public Vector2 offsetInList;
    }
}
