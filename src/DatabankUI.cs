/*
 * Drives the databank menu inside the carousel: a sidebar of category cards, a column of entry
 * cards and a knowledge panel for one entry. SetCategory is the hub for the stick, the shoulder
 * buttons, the refreshes and opening the menu. It returns every card to pooled stacks, then walks
 * DatabankManager.databankinator.sortedDiscoveredEntries, drawing one category card per run of
 * same-category entries and an entry card for each entry, and finally fills the knowledge panel.
 * Start swaps in references to the manager's ordered category list, entry collections and collapse
 * map, so the manager must hold them before this runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DatabankUI : CarouselMenu
{
    /// <summary>
    /// Assigned in Awake; if more than one DatabankUI wakes, the last one to do so is kept.
    /// </summary>
    public static DatabankUI instance;

    public void Awake() {
        instance = this;
    }

    [SerializeField] KnowledgePanelUI myKnowledgePanel;

    [SerializeField] DatabankLogsList myLogsPanel;

    /// <summary>
    /// Pool of spare entry cards; HardClearEntries pushes onto it and MakeNewDatabankEntry pops
    /// from it before instantiating another prefab copy.
    /// </summary>
    private Stack<DatabankEntryCard> inactiveCards = new Stack<DatabankEntryCard>();
    /// <summary>
    /// Entry cards currently on screen, in the order they were drawn.
    /// </summary>
    private List<DatabankEntryCard> activeCards = new List<DatabankEntryCard>();
    private HashSet<DatabankEntryData> createdCards = new HashSet<DatabankEntryData>();
    /// <summary>
    /// Entries appended while SetCategory draws; SetEntry hides the knowledge panel while this list
    /// is empty.
    /// </summary>
    private List<DatabankEntryData> myEntries = new List<DatabankEntryData>();

    /// <summary>
    /// Category-to-entries map shared with DatabankManager.databankinator after Start;
    /// CategoryContainsEntries reads it to decide whether a category card can be clicked.
    /// </summary>
    public Dictionary<DatabankCategoryData, List<DatabankEntryData>> discoveredEntries;
    // similar to discoveredEntries but sorted normally
    public List<DatabankEntryData> sortedDiscoveredEntries;

    [Header("Category Sidebar")]
    [SerializeField] RectTransform categoryContainer;
    [SerializeField] RectTransform categoryViewport;
    [SerializeField] Scrollbar categoryScrollbar;

    // top of the stack is always closest to first scrollable category
    // category card depth = number of parents between that card and root category
    private Stack<DatabankCategoryCard> inactiveCategories = new Stack<DatabankCategoryCard>();
    /// <summary>
    /// Category cards currently drawn, in draw order; HandleCategoryChange indexes it with
    /// positions taken from orderedCatList, so the two are expected to line up.
    /// </summary>
    private List<DatabankCategoryCard> activeCategories = new List<DatabankCategoryCard>();

    /// <summary>
    /// Categories whose new flag SetCategory asks the manager to remove; MakeNewDatabankCategory
    /// drops a category from this set as soon as its card is built.
    /// </summary>
    private HashSet<DatabankCategoryData> hasNewFlagCats = new HashSet<DatabankCategoryData>();

    /// <summary>
    /// Vertical step between category cards; each drawn category lowers the running offset by this
    /// amount.
    /// </summary>
    [Space(10f)]
    [SerializeField] float categoryHeight;
    /// <summary>
    /// Horizontal indent per level of category depth, so a category at depth 2 sits at x = 2 *
    /// xOffset.
    /// </summary>
    [SerializeField] float xOffset;

    [Header("Info Panel")]
    [SerializeField] CanvasGroup infoPanelMask;
    [SerializeField] TextMeshProUGUI categoryTitle;
    [SerializeField] TextMeshProUGUI itemNumberText;
    [SerializeField] RectTransform entryContainer;
    [SerializeField] RectTransform entryViewport;
    [SerializeField] Scrollbar entryScrollbar;

    [Header("Prefabs")]
    [SerializeField] DatabankEntryCard entryCardPrefab;
    [SerializeField] DatabankCategoryCard categoryCardPrefab;

    /// <summary>
    /// Time.time of the last left-stick step; any value below float.Epsilon, such as the -0.5
    /// written when both sticks are centred, lets the next push step at once.
    /// </summary>
    private float leftJoystickStartTime;
    private float rightJoystickStartTime;
    /// <summary>
    /// Chooses JoystickHelper.shortWait over longWait as the repeat delay for the left stick.
    /// </summary>
    private bool leftJoystickUseShortWait;

    /// <summary>
    /// Direction the left stick pointed the last time it was off centre; when the direction
    /// changes, leftJoystickUseShortWait is set to true.
    /// </summary>
    private Direction_4Way lastLeftStickDirection;
    private Direction_4Way lastRightStickDirection;

    /// <summary>
    /// Read from _selectedCatIndex into orderedCatList; null when the index is out of range, for
    /// example -1 after IndexOf fails to find a category.
    /// </summary>
    public DatabankCategoryData selectedCategory
    {
        get { lock (this) return validCatSelected ? orderedCatList[_selectedCatIndex] : null; }
    }

    public bool validCatSelected
    {
        get { lock (this) return _selectedCatIndex >= 0 && _selectedCatIndex < orderedCatList.Count; }
    }

    /// <summary>
    /// Index into orderedCatList; HardClearCategories sets it to 0, and SetCategory then sets it
    /// again from IndexOf.
    /// </summary>
    private int _selectedCatIndex;
    /// <summary>
    /// Replaced by the manager's list in Start and resynced by SetCategory whenever the manager
    /// holds a different list object.
    /// </summary>
    private List<DatabankCategoryData> orderedCatList = new List<DatabankCategoryData>();
    private DatabankCategoryData _selectedCategory;

    /// <summary>
    /// Passed with the selected category to GetDiscoveredEntryIndex to choose which entry's
    /// knowledge panel SetCategory shows.
    /// </summary>
    public int selectedEntry = 0;

    /// <summary>
    /// Category highlighted by the stick in UI mode; it moves without changing the selection.
    /// </summary>
    private DatabankCategoryData _hoveredCategory;

    public DatabankCategoryData hoveredCategory
    {
        get
        {
            lock (this) return _hoveredCategory;
        }
        set
        {
            lock (this) _hoveredCategory = value;
        }
    }

    /// <summary>
    /// Running vertical position for entry cards. MakeNewDatabankEntry lowers it by each card's
    /// height and AddNewCategory lowers it by categoryHeight; HardClearEntries and SetCategory
    /// reset it to 0.
    /// </summary>
    private float offsetY;
    /// <summary>
    /// Collapsed flag per category, replaced by the manager's dictionary in Start. DrawCategory and
    /// ToggleCollapse index it directly, so a category needs a key here before either of them is
    /// called; ShouldCollapseCategory adds false for any ancestor that has no key.
    /// </summary>
    private Dictionary<DatabankCategoryData, bool> collapsedCategories = new Dictionary<DatabankCategoryData, bool>();


    /// <summary>
    /// Takes references to the manager's collections rather than copies, so changes the manager
    /// makes to those same objects show up here without a refresh.
    /// </summary>
    public override void Start()
    {
        base.Start();

        discoveredEntries = DatabankManager.databankinator.discoveredEntries;
        sortedDiscoveredEntries = DatabankManager.databankinator.sortedDiscoveredEntries;
        orderedCatList = DatabankManager.databankinator.orderedCatList;
        collapsedCategories = DatabankManager.databankinator.collapsedCategories;
    }

    public override void ProcessInput()
    {
        // Stick and button handling is skipped entirely while the mouse was the last active
        // controller.
        if (ReInput.controllers.GetLastActiveController() is Mouse) return;

        if (isOpen)
        {
            ProcessJoystick();
            ProcessButtons();
        }
    }

    /// <summary>
    /// Redraws the current category only when the index is in range; otherwise the view is left as
    /// it is.
    /// </summary>
    public override void SoftRefresh()
    {
        if (_selectedCatIndex >= 0 && _selectedCatIndex < orderedCatList.Count)
        {
            SetCategory(orderedCatList[_selectedCatIndex]);
        }
    }

    /// <summary>
    /// Unlike SoftRefresh this calls SetCategory even when nothing is selected, and
    /// SetCategory(null) only clears the entry cards.
    /// </summary>
    public override void HardRefresh()
    {
        SetCategory(selectedCategory);
    }

    public override void Open()
    {
        base.Open();
        OnOpen();
    }

    /// <summary>
    /// Flags the manager for a refresh, enables the entry container and refreshes before anything
    /// is drawn, then selects the first discovered category.
    /// </summary>
    public override void OnOpen()
    {
        base.OnOpen();
        DatabankManager.databankinator.needsRefresh = true;

        entryContainer.gameObject.SetActive(true);
        Refresh();

        RefreshCursor(true);
        gameObject.SetActive(true);
        VirtualMouse.currentState = VirtualMouse.VirtualMouseState.UI;
        // When no category has been discovered yet, SetCategory(null) just clears the entry cards
        // and leaves the knowledge panel as it was.
        SetCategory((DatabankManager.databankinator.discoveredCategories.Count > 0) ? DatabankManager.databankinator.discoveredCategories[0] : null);
    }

    /// <summary>
    /// Reverses what Close does to the two card prefabs, and does so before the base close runs.
    /// </summary>
    override public void OnClose(bool closeCarouselUI = true)
    {
        // this is done so that pop up stuff back on main menu doesn't appear to be floating in midair
        categoryCardPrefab.gameObject.SetActive(true);
        entryCardPrefab.gameObject.SetActive(true);

        base.OnClose(closeCarouselUI);
    }

    public override void Close(bool closeCarousel = false)
    {
        // The prefabs are hidden only after the base close has run.
        base.Close(closeCarousel);
        categoryCardPrefab.gameObject.SetActive(false);
        entryCardPrefab.gameObject.SetActive(false);
    }

    /// <summary>
    /// Orders entries by orderNumber alone, so two entries with the same number compare as 0 and
    /// their relative order depends on the sort algorithm.
    /// </summary>
    public static int CompareTo(DatabankEntryData me, DatabankEntryData entry)
    {
        return me.orderNumber.CompareTo(entry.orderNumber);
    }

    /// <summary>
    /// Orders categories by orderNumber and breaks ties by name; for example, two categories both
    /// numbered 3 named "Flora" and "Fauna" sort with "Fauna" first.
    /// </summary>
    public static int CompareTo(DatabankCategoryData me, DatabankCategoryData entry)
    {
        if (entry.orderNumber == me.orderNumber)
        {
            return me.name.CompareTo(entry.name);
        }
        else
        {
            return me.orderNumber.CompareTo(entry.orderNumber);
        }
    }

    /// <summary>
    /// Clears both card sets, then adds a category card whenever the category changes between
    /// neighbouring entries. Entries must already be grouped by category: categories A, A, B, A
    /// would give three cards, A, B and A. No entry cards are drawn here.
    /// </summary>
    public void DrawAll(List<DatabankEntryData> entries)
    {
        // clear all entries from last category
        HardClearEntries();
        HardClearCategories();

        DatabankCategoryData currList = null;
        for (int i = 0; i < entries.Count; i++)
        {
            if (entries[i].category != currList)
            {
                // draw new category card
                currList = entries[i].category;
                AddNewCategory(currList);
            }
        }
    }

    /// <summary>
    /// Counts the parent links up to the root by recursion: a root is 0, its child 1 and a
    /// grandchild 2.
    /// </summary>
    public static int GetCategoryDepth(DatabankCategoryData cat)
    {
        if (cat.parent == null)
        {
            return 0;
        }

        if (cat.parent != null)
        {
            return GetCategoryDepth(cat.parent) + 1;
        }

        int maxDepth = 0;
        foreach (var par in new[] { cat.parent })
        {
            maxDepth = Mathf.Max(maxDepth, GetCategoryDepth(par));
        }

        return maxDepth + 1;
    }

    /// <summary>
    /// Follows parent links recursively and returns the root, or the category itself when it has no
    /// parent.
    /// </summary>
    public static DatabankCategoryData GetTopMostCategory(DatabankCategoryData cat)
    {
        if (cat.parent == null) return cat;

        CONFIRM_ONLY_ONE_PARENT_SECTION:
        {
            if (false)
            {
                Debug.LogWarning($"Category {cat.name}'s parent references are not set correctly");
            }
        }
        
        return GetTopMostCategory(cat.parent);
    }

    /// <summary>
    /// Lifts the deeper category until both are at the same depth, then climbs both together until
    /// they meet, returning null if either reaches a root first. Example: with C under B under A,
    /// and D under A, the depths are 2 and 1, so C lifts to B; B differs from D, both step up to A,
    /// and A is returned.
    /// </summary>
    public static DatabankCategoryData GetCommonCategoryParent(DatabankCategoryData cat1, DatabankCategoryData cat2)
    {
        int diff = GetCategoryDepth(cat1) - GetCategoryDepth(cat2);
        
        if (diff > 0)
        {
            // Post-decrement runs the loop exactly diff times; with diff 2, cat1 moves up two
            // levels.
            while (diff-- > 0)
                cat1 = cat1.parent;
        }
        else if (diff < 0)
        {
            while (diff++ < 0)
                cat2 = cat2.parent;
        }

        // After the depth levelling both sides climb in lockstep, so they can only meet at the
        // same ancestor.
        while (cat1 != cat2)
        {
            if (cat1.parent == null || cat2.parent == null)
            {
                return null;
            }

            CONFIRM_ONLY_ONE_PARENT_REFERENCE_SECTION:
            {
                if (false)
                {
                    Debug.LogWarning($"Category {cat1.name}'s parent references are not set correctly");
                }

                if (false)
                {
                    Debug.LogWarning($"Category {cat2.name}'s parent references are not set correctly");
                }
            }
            
            cat1 = cat1.parent;
            cat2 = cat2.parent;
        }

        return cat1;
    }

    /// <summary>
    /// Returns to the pool the active category cards that come after the common ancestor of prevCat
    /// and newCat, stopping at the card that shows newCat. offsetX and offsetY are passed by
    /// reference but this method does not change them. When parCat is not found in orderedCatList,
    /// including when it is null, IndexOf gives -1 and closing starts from the first card.
    /// </summary>
    public void HandleCategoryChange(
        DatabankCategoryData prevCat, 
        DatabankCategoryData newCat, 
        ref float offsetX,
        ref float offsetY, 
        ref List<DatabankCategoryData> orderedCatList
    )
    {
        // get common parent
        DatabankCategoryData parCat = null;
        if (prevCat != null) parCat = GetCommonCategoryParent(prevCat, newCat);

        int parCatIdx;

        parCatIdx = orderedCatList.IndexOf(parCat);

        // close all children to common parent 
        int closeCount = 0;
        for (int i = parCatIdx + 1; i < activeCategories.Count && activeCategories[i].data != newCat; i++, closeCount++)
        {
            DatabankCategoryCard cat = activeCategories[i];

            // Cards are moved out of the category container before pooling, just as
            // HardClearCategories does.
            cat.transform.SetParent(transform.parent);
            cat.ResetAllParameters();
            inactiveCategories.Push(cat);
        }

        // The start index is clamped to Count, so when parCatIdx + 1 is past the end, closeCount
        // is 0 and nothing is removed.
        activeCategories.RemoveRange(Mathf.Min(parCatIdx + 1, activeCategories.Count), closeCount);
    }

    /// <summary>
    /// Reading the indexer throws KeyNotFoundException when the category has no entry yet, so the
    /// key must already have been added.
    /// </summary>
    public void ToggleCollapse(DatabankCategoryData cat)
    {
        collapsedCategories[cat] = !collapsedCategories[cat];
    }
    
    /// <summary>
    /// Builds a throwaway cache holding the answer for testCat and each of its ancestors. Any
    /// ancestor missing from collapsedCategories is registered as expanded, and testCat's own
    /// answer is returned.
    /// </summary>
    public bool ShouldCollapseCategory(DatabankCategoryData testCat)
    {
        var shouldCollapseCache = new Dictionary<DatabankCategoryData, bool>();
        
        CalculateCategoryCollapse(testCat, shouldCollapseCache);

        foreach (var cat in shouldCollapseCache.Keys)
        {
            if (!collapsedCategories.ContainsKey(cat))
            {
                collapsedCategories[cat] = false;
            }
        }
        
        return shouldCollapseCache[testCat];
    }

    /// <summary>
    /// A category is hidden when any ancestor is collapsed; its own flag does not hide it. Example:
    /// root R is collapsed, C is its child and G is C's child. R gives false, C gives false || true
    /// = true, and G gives true || (C collapsed) = true.
    /// </summary>
    public void CalculateCategoryCollapse(DatabankCategoryData cat, Dictionary<DatabankCategoryData, bool> shouldCollapseCache)
    {
        if (cat.parent == null)
        {
            shouldCollapseCache[cat] = false;
            return;
        }

        CalculateCategoryCollapse(cat.parent, shouldCollapseCache);
        shouldCollapseCache[cat] = shouldCollapseCache[cat.parent] || (collapsedCategories.TryGetValue(cat.parent, out var collapsed) && collapsed);
    }

    /// <summary>
    /// False both when the category has no key and when its list is empty.
    /// </summary>
    public bool CategoryContainsEntries(DatabankCategoryData cat)
    {
        return discoveredEntries.TryGetValue(cat, out var entries) && entries.Count > 0;
    }

    /// <summary>
    /// Places a pooled card at (catDepth * xOffset, offsetY), passes the same position to
    /// SetParent, then lets it be clicked only if it is not a parent and holds discovered entries.
    /// Finally it lowers the caller's offset. Example: depth 1, xOffset 20, offsetY -60 and
    /// categoryHeight 30 place the card at (20, -60) and leave the offset at -90.
    /// </summary>
    public void DrawCategory(DatabankCategoryData data, bool isParent, int catDepth, ref float offsetY)
    {
        var card = MakeNewDatabankCategory(data);

        card.GetComponent<RectTransform>().localPosition = new Vector3(
            catDepth * xOffset, 
            offsetY, 
            0
        );

        card.SetParent(isParent, new Vector3(
            catDepth * xOffset, 
            offsetY, 
            0
        ));
            
        card.interactable = !isParent && CategoryContainsEntries(data);
        // The dictionary indexer throws KeyNotFoundException when this category has no
        // collapsedCategories entry.
        if (collapsedCategories[(DatabankCategoryData)card.data]) card.SetCollapsedSprite();
        else card.SetExpandedSprite();
        
        offsetY -= categoryHeight;
        
        activeCategories.Add(card);
    }

    /// <summary>
    /// In UI mode the answer comes from the category's own collapseChildren value; in other modes
    /// it is true only for the selected category.
    /// </summary>
    public bool CategoryCollapseToggled(DatabankCategoryData cat)
    {
        if (VirtualMouse.currentState == VirtualMouse.VirtualMouseState.UI)
        {
            return cat.collapseChildren;
        }

        return selectedCategory == cat;
    }

    /// <summary>
    /// Positions the card through the field offsetY, with no depth indent, then lowers that field
    /// by categoryHeight.
    /// </summary>
    public void AddNewCategory(DatabankCategoryData newCat)
    {
        DatabankCategoryCard card;

        card = MakeNewDatabankCategory(newCat);
        offsetY -= categoryHeight;
        activeCategories.Add(card);
    }

    /// <summary>
    /// Reuses a pooled card or instantiates the prefab, fills it and makes it non-interactable. It
    /// is parented under entryContainer without keeping its world position and placed at y =
    /// cardHeight - offsetY, then offsetY is lowered by cardHeight. With cardHeight 50 and offsetY
    /// 0, the first card sits at y 50 and offsetY becomes -50; the next card sits at y 100.
    /// </summary>
    public DatabankEntryCard MakeNewDatabankEntry(DatabankEntryData entry)
    {
        DatabankEntryCard card;

        card = inactiveCards.Count > 0 ? inactiveCards.Pop() : Instantiate(entryCardPrefab);
        card.gameObject.SetActive(true);
        card.Set(entry);
        card.interactable = false;
        RectTransform    xfm = card.GetComponent<RectTransform>();
        card.transform.SetParent(entryContainer, false);
        card.transform.localPosition = new Vector3(0,
            card.cardHeight - offsetY, 0);
        offsetY -= card.cardHeight;

        return card;
    }

    /// <summary>
    /// The offsetY parameter is not read; placement comes from the field of the same name inside
    /// MakeNewDatabankEntry.
    /// </summary>
    public void DrawThisEntry(DatabankEntryData entry, float offsetY)
    {
        activeCards.Add(MakeNewDatabankEntry(entry));
    }

    /// <summary>
    /// Places the card at (0, field offsetY) under categoryContainer; DrawCategory moves it again
    /// afterwards. Building a card also removes its category from hasNewFlagCats.
    /// </summary>
    public DatabankCategoryCard MakeNewDatabankCategory(DatabankCategoryData category)
    {
        DatabankCategoryCard card;

        card = inactiveCategories.Count > 0 ? inactiveCategories.Pop() : Instantiate(categoryCardPrefab);
        card.gameObject.SetActive(true);

        card.Set(category);
        RectTransform xfm = card.GetComponent<RectTransform>();

        card.transform.SetParent(categoryContainer, false);
        card.transform.localPosition = new Vector3(0, offsetY, 0);

        TryRemoveNewFlag(category);

        return card;
    }

    /// <summary>
    /// Resets and pools every active entry card and zeroes offsetY. Cards stay under
    /// entryContainer, and a second call finds nothing left to pool.
    /// </summary>
    public void HardClearEntries()
    {
        for (int i = 0; i < activeCards.Count; i++)
        {
            activeCards[i].ResetAllParameters();
            inactiveCards.Push(activeCards[i]);
        }

        activeCards.Clear();
        offsetY = 0;
    }

    /// <summary>
    /// Moves each card under this menu's parent, resets it and pools it, so the last card drawn
    /// ends up on top of the stack. It also clears the selection state and the item-count text.
    /// </summary>
    public void HardClearCategories()
    {
        for (int i = 0; i < activeCategories.Count; i++)
        {
            Debug.Log($"{((DatabankCategoryData)activeCategories[i].data).name} : {i}");
            activeCategories[i].transform.SetParent(transform.parent);
            activeCategories[i].ResetAllParameters();
            inactiveCategories.Push(activeCategories[i]);
        }

        activeCategories.Clear();
        // With the index at 0, selectedCategory reads the first ordered category until SetCategory
        // sets the index again.
        _selectedCatIndex = 0;
        _selectedCategory = null;

        itemNumberText.text = "";
    }

    /// <summary>
    /// Hover is only recorded while the virtual mouse is in UI mode.
    /// </summary>
    public void SetHoveredCategory(DatabankCategoryData cat)
    {
        if (VirtualMouse.currentState == VirtualMouse.VirtualMouseState.UI)
        {
            hoveredCategory = cat;
        }
    }

    /// <summary>
    /// Reads both vertical stick axes for player 0. In UI mode the stick moves hoveredCategory one
    /// row per step. In other modes it moves the selection and redraws through SetCategory, with
    /// repeat delays held in the start-time fields.
    /// </summary>
    public void ProcessJoystick()
    {
        var leftStickYAxis = ReInput.players.GetPlayer(0).GetAxis("Left Stick Y Axis");
        var rightStickYAxis = ReInput.players.GetPlayer(0).GetAxis("Right Stick Y");

        // Snaps the right stick to -1, 0 or 1 with a 0.6 dead zone: -0.7 becomes -1, 0.3 becomes 0
        // and 0.65 becomes 1. The left stick is left raw.
        if (ReInput.players.GetPlayer(0).GetAxis("Right Stick Y") <= -0.6f)
        {
            rightStickYAxis = -1;
        }
        else if (ReInput.players.GetPlayer(0).GetAxis("Right Stick Y") >= 0.6f)
        {
            rightStickYAxis = 1;
        }
        else
        {
            rightStickYAxis = 0;
        }

        // A zero axis maps to Down, but a centred stick never steps because of the
        // approximately-zero checks that follow.
        var leftStickDirection = (leftStickYAxis > 0) ? Direction_4Way.Up : Direction_4Way.Down;
        var rightStickDirection = (rightStickYAxis > 0) ? Direction_4Way.Up : Direction_4Way.Down;

        // Both sticks centred: the timers go negative so the next push acts at once, and the short
        // wait is turned off.
        if (Mathf.Approximately(-leftStickYAxis, 0) && Mathf.Approximately(-rightStickYAxis, 0))
        {
            leftJoystickStartTime = -0.5f;
            rightJoystickStartTime = -0.5f;
            leftJoystickUseShortWait = false;

            return;
        }

        if (VirtualMouse.currentState == VirtualMouse.VirtualMouseState.UI)
        {
            // In UI mode the right stick steers when the left one is centred, and both share
            // rightJoystickStartTime with JoystickHelper.shortWait between steps.
            if (orderedCatList.Count == 0) return;
            if (Mathf.Approximately(-leftStickYAxis, 0)) leftStickDirection = rightStickDirection;
            if (rightJoystickStartTime >= float.Epsilon && Time.time - rightJoystickStartTime < JoystickHelper.shortWait) return;
            rightJoystickStartTime = Time.time;

            var changed = false;

            if (leftStickDirection == Direction_4Way.Down)
            {
                if (hoveredCategory != null)
                {
                    var hoverIndex = orderedCatList.IndexOf(hoveredCategory);
                    
                    // At the last category the hover stays where it is and changed stays false.
                    if (hoverIndex >= 0 && hoverIndex < orderedCatList.Count - 1)
                    {
                        changed = true;
                        hoverIndex += 1;
                    }
                    
                    hoveredCategory = orderedCatList[hoverIndex];
                }
                else
                {
                    hoveredCategory = orderedCatList[0];
                }
            }
            else
            {
                if (hoveredCategory != null)
                {
                    var hoverIndex = orderedCatList.IndexOf(hoveredCategory);
                    
                    // At the first category the hover stays where it is and changed stays false.
                    if (hoverIndex > 0 && hoverIndex < orderedCatList.Count)
                    {
                        changed = true;
                        hoverIndex -= 1;
                    }
                    
                    hoveredCategory = orderedCatList[hoverIndex];
                }
                else
                {
                    hoveredCategory = orderedCatList[0];
                }
            }

            // Only an actual move repositions the scrollbar transform below.
            if (!changed) return;

            var cat = hoveredCategory;
            var pos = Vector2.zero;
            // x grows by 25 for each ancestor and y is the row times -categoryHeight. Depth 2 at
            // row 3 with categoryHeight 30 gives (50, -90).
            while (cat.parent != null)
            {
                cat = cat.parent;
                pos.x += 25;
            }

            pos.y = orderedCatList.IndexOf(hoveredCategory) * -categoryHeight;
            var localPosition = categoryScrollbar.transform.localPosition;
            localPosition = pos;
            categoryScrollbar.transform.localPosition = localPosition;
        }
        else
        {
            // The index is computed once per frame, before either stick steps, so both sticks
            // compare against the same starting position.
            var index = orderedCatList.IndexOf(selectedCategory);

            if (!Mathf.Approximately(-leftStickYAxis, 0))
            {
                // A new direction switches on the short wait. Each step also sets it, so after the
                // first immediate step, holding the stick repeats every JoystickHelper.shortWait
                // seconds.
                leftJoystickUseShortWait = (leftStickDirection == lastLeftStickDirection)
                    ? leftJoystickUseShortWait
                    : true;
                lastLeftStickDirection = leftStickDirection;

                if (leftStickDirection == Direction_4Way.Down)
                {
                    if (leftJoystickStartTime < float.Epsilon ||
                        (leftJoystickUseShortWait && Time.time - leftJoystickStartTime >= JoystickHelper.shortWait) ||
                        (!leftJoystickUseShortWait && Time.time - leftJoystickStartTime >= JoystickHelper.longWait))
                    {
                        leftJoystickUseShortWait = true;
                        leftJoystickStartTime = Time.time;

                        if (index < orderedCatList.Count - 1)
                        {
                            // SetCategory recomputes _selectedCatIndex from IndexOf, so the
                            // increment only chooses which category is passed in.
                            ++_selectedCatIndex;
                            SetCategory(orderedCatList[_selectedCatIndex]);
                        }
                    }
                }
                else
                {
                    if (leftJoystickStartTime < float.Epsilon ||
                        (leftJoystickUseShortWait && Time.time - leftJoystickStartTime >= JoystickHelper.shortWait) ||
                        (!leftJoystickUseShortWait && Time.time - leftJoystickStartTime >= JoystickHelper.longWait))
                    {
                        leftJoystickUseShortWait = true;
                        leftJoystickStartTime = Time.time;

                        if (index > 0)
                        {
                            --_selectedCatIndex;
                            SetCategory(orderedCatList[_selectedCatIndex]);
                        }
                    }
                }
            }

            // The right stick keeps its own timer and always repeats on JoystickHelper.shortWait.
            if (!Mathf.Approximately(-rightStickYAxis, 0))
            {
                lastRightStickDirection = rightStickDirection;

                if (rightStickDirection == Direction_4Way.Down)
                {
                    if (rightJoystickStartTime < float.Epsilon ||
                        Time.time - rightJoystickStartTime >= JoystickHelper.shortWait)
                    {
                        rightJoystickStartTime = Time.time;

                        if (index < orderedCatList.Count - 1)
                        {
                            ++_selectedCatIndex;
                            SetCategory(orderedCatList[_selectedCatIndex]);
                        }
                    }
                }
                else
                {
                    if (rightJoystickStartTime < float.Epsilon ||
                        Time.time - rightJoystickStartTime >= JoystickHelper.shortWait)
                    {
                        rightJoystickStartTime = Time.time;

                        if (index > 0)
                        {
                            --_selectedCatIndex;
                            SetCategory(orderedCatList[_selectedCatIndex]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The shoulder buttons follow the category's own nextCategory and prevCategory links rather
    /// than list order, and Forward takes priority when both are pressed in the same frame.
    /// </summary>
    public void ProcessButtons()
    {
        if (selectedCategory == null) return;

        // Right trigger/bumper - next category
        if (ReInput.players.GetPlayer(0).GetButtonDown("Forward Section"))
        {
            if (selectedCategory.nextCategory != null)
            {
                SetCategory(selectedCategory.nextCategory);
                print("next");
            }
        }

        // Left trigger/bumper - prev category
        else if (ReInput.players.GetPlayer(0).GetButtonDown("Backward Section"))
        {
            if (selectedCategory.prevCategory != null)
            {
                SetCategory(selectedCategory.prevCategory);
                print("prev");
            }
        }
    }

    /// <summary>
    /// Passing null only clears the entry cards. Otherwise it selects the category, clears its new
    /// flag, works out the entry to show, clears all cards, sets the title and redraws the whole
    /// sidebar and entry column from sortedDiscoveredEntries before showing that entry. For
    /// categories [A, A, B], A's card is drawn at y 0 followed by two entry cards, and B's card at
    /// -categoryHeight followed by one.
    /// </summary>
    public void SetCategory(DatabankCategoryData newCat)
    {
        DatabankCategoryData prevCat = selectedCategory;

        if (newCat == null)
        {
            HardClearEntries();
            
            return;
        }
        
        // Setting the index here makes selectedCategory return newCat when GetDiscoveredEntryIndex
        // is called below.
        _selectedCatIndex = orderedCatList.IndexOf(newCat);

        if (hasNewFlagCats.Contains(newCat))
        {
            DatabankManager.databankinator.RemoveNewFlag(newCat);
        }

        if (prevCat != newCat)
        {
            HardClearEntries();
        }

        // This has to run before HardClearCategories, which resets _selectedCatIndex to 0.
        var entryIndex = DatabankManager.databankinator.GetDiscoveredEntryIndex(selectedCategory, selectedEntry);

        HardClearEntries();
        HardClearCategories();

        offsetY = 0;


        // Keyboard-and-mouse mode shows the bare name; every other mode adds a marker in front of
        // it.
        categoryTitle.text = VirtualMouse.currentState == VirtualMouse.VirtualMouseState.KBM ? newCat.name : $"▪ {newCat.name}";

        //resyncing the orderedCatList with the knowledge base
        if (orderedCatList != DatabankManager.databankinator.orderedCatList)
        {
            orderedCatList = DatabankManager.databankinator.orderedCatList;
        }

        // Read again because HardClearCategories set the index to 0 and the list may just have
        // been swapped.
        _selectedCatIndex = orderedCatList.IndexOf(newCat);

        DatabankCategoryData currList = null;
        var currListIdx = 0;

        float offsetH = 0;
        float categoryOffsetY = 0;


        HandleCategoryChange(prevCat, newCat, ref offsetH, ref offsetY, ref orderedCatList);

        // Each pass of the outer loop starts a new run at currListIdx and draws that run's
        // category card.
        while (currListIdx < DatabankManager.databankinator.sortedDiscoveredEntries.Count)
        {
            currList = DatabankManager.databankinator.sortedDiscoveredEntries[currListIdx].category;
            DrawCategory(currList, false, GetCategoryDepth(currList), ref categoryOffsetY);

            // Consumes entries while they match the current category; break leaves currListIdx on
            // the first entry of the next category for the outer loop.
            while (currListIdx < DatabankManager.databankinator.sortedDiscoveredEntries.Count)
            {
                if (DatabankManager.databankinator.sortedDiscoveredEntries[currListIdx].category == currList)
                {
                    // resuming draw
                    myEntries.Add(DatabankManager.databankinator.sortedDiscoveredEntries[currListIdx]);
                    DrawThisEntry(DatabankManager.databankinator.sortedDiscoveredEntries[currListIdx], offsetY);
                }
                else
                {
                    break;
                }

                ++currListIdx;
            }
        }

        // An index of -1 from GetDiscoveredEntryIndex hides the knowledge panel.
        SetEntry(entryIndex);
    }

    /// <summary>
    /// entryIndex indexes sortedDiscoveredEntries. When it is -1, or myEntries is empty, the entry
    /// cards are cleared and the panel hidden; every VirtualMouse state then fills the panel in the
    /// same way.
    /// </summary>
    public void SetEntry(int entryIndex)
    {
        if (myEntries.Count == 0 || entryIndex == -1)
        {
            HardClearEntries();
            myKnowledgePanel.gameObject.SetActive(false);
            return;
        }

        switch (VirtualMouse.currentState)
        {
            case VirtualMouse.VirtualMouseState.KBM:
            case VirtualMouse.VirtualMouseState.UI:
                myKnowledgePanel.gameObject.SetActive(true);
                myKnowledgePanel.Set(DatabankManager.databankinator.sortedDiscoveredEntries[entryIndex].knowledgePanel);
            break;

            default:
                myKnowledgePanel.gameObject.SetActive(true);
                myKnowledgePanel.Set(DatabankManager.databankinator.sortedDiscoveredEntries[entryIndex].knowledgePanel);
                break;
        }
    }

    /// <summary>
    /// Does nothing without a selected category; otherwise it looks up the entry's index within
    /// that category.
    /// </summary>
    public void SetEntry(DatabankEntryData newEntry)
    {
        if (selectedCategory == null) return;
        SetEntry(DatabankManager.databankinator.GetDiscoveredEntryIndex(selectedCategory, newEntry));
    }

    /// <summary>
    /// HashSet.Remove does nothing when the category is not in the set.
    /// </summary>
    public void TryRemoveNewFlag(DatabankCategoryData cat)
    {
        hasNewFlagCats.Remove(cat);
    }

    /// <summary>
    /// Only a Back press in this frame closes the menu. The cursor is hidden and the canvas group
    /// stops taking input and raycasts before Close runs with closeCarousel false.
    /// </summary>
    public void TryCloseMenu()
    {
        if (ReInput.players.GetPlayer(0).GetButtonDown("Back"))
        {
            RefreshCursor(false);
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
            Close();
        }
    }

    /// <summary>The databank's view that the game scene held: the category sidebar, the entry container, the knowledge panel and the card prefabs.</summary>
    public static DatabankUI CreateView(Transform parent)
    {
        // The card prefabs are created under parent rather than under the menu, so they are its
        // siblings; Close and OnClose switch them on and off.
        var menu = CreatePart<DatabankUI>("DatabankUI", parent);
        menu.canvasGroup = menu.gameObject.AddComponent<CanvasGroup>();
        menu.myCanvas = menu.gameObject.AddComponent<Canvas>();
        menu.myRaycaster = menu.gameObject.AddComponent<GraphicRaycaster>();
        menu.menuType = CarouselMenuType.Databank;
        menu.categoryContainer = CreatePart<RectTransform>("Categories", menu.transform);
        menu.categoryTitle = CreatePart<TextMeshProUGUI>("CategoryTitle", menu.transform);
        menu.itemNumberText = CreatePart<TextMeshProUGUI>("ItemNumber", menu.transform);
        menu.entryContainer = CreatePart<RectTransform>("Entries", menu.transform);
        menu.myKnowledgePanel = KnowledgePanelUI.CreateView(menu.transform);
        menu.entryCardPrefab = DatabankEntryCard.CreateView(parent);
        menu.categoryCardPrefab = DatabankCategoryCard.CreateView(parent);
        return menu;
    }
}
