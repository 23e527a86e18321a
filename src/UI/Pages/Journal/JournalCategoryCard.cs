/*
 * Journal category header card. Set shows the category label with its task count and a +/- expand
 * marker. MouseClickExpand flips the expansion, refreshes the category's visible task cards and
 * lays out all visible category cards top to bottom with a running offset. A category's vertical
 * position is kept in currentInfo.offsetInList.x and applied through Refresh and SetOffset.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

public partial class JournalCategoryCard : CardUI<JournalUI.TaskCategoryInfo>
{
    [SerializeField] public TextMeshProUGUI categoryLabel;
    
    [Header("Collapsability")]
    [SerializeField] public TextMeshProUGUI expandCollapseButtonText;

    [Header("State Notifiers")]
    [SerializeField] public CanvasGroup newGroup;
    [SerializeField] public CanvasGroup selectedCG;
    [SerializeField] public CanvasGroup hoveredCG;

    [SerializeField] public RectTransform xfm;
    public JournalUI.TaskCategoryInfo currentInfo;

    public RectTransform rect => xfm;
    public JournalUI menu => _parentPage as JournalUI;

    public override void Set(JournalUI.TaskCategoryInfo info)
    {
        currentInfo = info;
        gameObject.SetActive(true);

        // Within the first second after a level load, the new, selected and hovered indicators are
        // forced off.
        if (Time.timeSinceLevelLoad < 1f)
        {
            newGroup.alpha      = 0f;;
            selectedCG.alpha    = 0f;
            hoveredCG.alpha     = 0f;
        }

        // Underscores become spaces in both the object name and the text, so label A_B with 3
        // tasks reads "A B 3".
        gameObject.name = info.label.ToString().Replace('_', ' ');

        categoryLabel.text = $"{info.label.ToString().Replace('_', ' ')} {info.numOfTasks}";

        float buttonTargetOffset = info.expanded ? 90f : 0f;

        string button_text;
        if  (info.expanded) button_text = "-";
        else                button_text = "+";

        expandCollapseButtonText.text = button_text;
    }
    /// <summary>
    /// A hard refresh re-runs Set; otherwise only the position moves. Either way the height is then
    /// set to 0.
    /// </summary>
    public void Refresh(bool hardRefresh, bool showNewFlag)
    {
        if  (hardRefresh) Set(currentInfo);
        else              SetOffset(currentInfo.offsetInList.x);

        SetHeight(0f);
    }
    public void SetOffset (float offsetY)
    {
        xfm.anchoredPosition = new Vector2(xfm.anchoredPosition.x, offsetY);
    }
    public void SetHeight (float offsetY)
    {
        xfm.sizeDelta = new Vector2(xfm.sizeDelta.x, offsetY);
    }
    /// <summary>
    /// Flips this category's expansion, pushes the new state to its visible task cards, then
    /// recomputes offsets for every visible category card and its tasks.
    /// </summary>
    public void MouseClickExpand()
    {
        List<JournalTaskEntryCard> allTaskEntryCards = menu.entryPool.activeCards;

        // Flips the open and closed state of this category.
        currentInfo.expanded = !currentInfo.expanded;
        // This category's offset is reset to 0 before the layout pass below assigns it again.
        currentInfo.offsetInList.x = 0f;

        // For all the entries under a category - 
        var visibleCards = allTaskEntryCards.FindAll(c => c.shown);
        // Sort for animation.
        visibleCards = visibleCards.FindAll(c => c.currentInfo.category == currentInfo.label)
                                   .OrderBy(o => o.currentInfo.offsetInList.y).ToList();
        int i = 1;
        float tF = 1f - (((float)menu.defaultMaxCompletedTaskCount - menu.maxCompletedTaskCount) * 0.85f)/ menu.defaultMaxCompletedTaskCount;
        foreach(JournalTaskEntryCard taskCard in visibleCards) 
        {
            if (taskCard.currentInfo.category == currentInfo.label)
            {
                taskCard.currentInfo.expanded = currentInfo.expanded;
                taskCard.rect.anchoredPosition.SetY(taskCard.currentInfo.offsetInList.y);
                taskCard.Refresh(false, false);
            }
        }

        // Visible category cards are ordered by their current y position, ascending, and laid out
        // in that order.
        var visibleCatCards = menu.categoryPool.activeCards.FindAll(c => c.shown).OrderBy(o => o.xfm.anchoredPosition.y).ToList();

        float offset=0f;
        foreach (JournalCategoryCard card in visibleCatCards)
        {
            card.currentInfo.offsetInList.x = offset;
            card.Refresh(false, false);

            // EntryCard of tasks that need to happen within this category, at the correct spacing (opened or closed)
            foreach(JournalTaskEntryCard taskCard in allTaskEntryCards) // using greater than because they are sorted in a certain order on the page.
                if (taskCard.currentInfo.category == card.currentInfo.label && taskCard.rect.anchoredPosition.y > offset)
                    taskCard.currentInfo.offsetInList.x = offset + (menu.entryCardSpacing + taskCard.rect.sizeDelta.y);

            // Each category advances the offset by categoryCardSpacing plus 225, plus
            // entryCardSpacing plus 270 for each visible task card it holds. With spacings 10 and
            // 5 and two visible tasks, that adds 10 + 225 + 2 × 275 = 785.
            offset += menu.categoryCardSpacing + 225f + (visibleCardsUnder(card) * (menu.entryCardSpacing + 270f));
        }
    }

    /// <summary>
    /// Counts shown task cards whose category equals the given card's label; hidden cards are not
    /// counted.
    /// </summary>
    public int visibleCardsUnder(JournalCategoryCard card)
    {
        return menu.entryPool.activeCards.FindAll(c => c.shown && c.currentInfo.category == card.currentInfo.label).Count;
    }

    public override ISelectable.CardType myCardType => ISelectable.CardType.Category;

    /// <summary>
    /// Only records the flag; no layout is done here.
    /// </summary>
    public override void Expand(bool expand)
    {
        currentInfo.expanded = expand;
    }

    public void MouseHover() { hoveredCG.alpha = 1; }
    public void ExitMouseHover() { hoveredCG.alpha = 0; }
    public override void Select(bool selected)
    {
        selectedCG.alpha = selected ? 1 : 0;
    }

    /// <summary>A category card's view as the journal's prefab held it: its label, collapse button text and state groups.</summary>
    public static JournalCategoryCard CreateView(Transform parent)
    {
        var card = new GameObject("CategoryCard").AddComponent<JournalCategoryCard>();
        card.transform.SetParent(parent);
        card.canvasGroup = card.gameObject.AddComponent<CanvasGroup>();
        card.xfm = card.gameObject.AddComponent<RectTransform>();
        card.categoryLabel = new GameObject("Label").AddComponent<TextMeshProUGUI>();
        card.expandCollapseButtonText = new GameObject("ExpandCollapse").AddComponent<TextMeshProUGUI>();
        card.newGroup = new GameObject("New").AddComponent<CanvasGroup>();
        card.selectedCG = new GameObject("Selected").AddComponent<CanvasGroup>();
        card.hoveredCG = new GameObject("Hovered").AddComponent<CanvasGroup>();
        foreach (Component part in new Component[] { card.categoryLabel, card.expandCollapseButtonText, card.newGroup, card.selectedCG, card.hoveredCG })
            part.transform.SetParent(card.transform);
        return card;
    }
}
