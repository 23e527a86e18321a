/*
 * A day's header card in the log menu. Set stores the info, draws the label and collapse arrow,
 * and wires the button's click and hover callbacks. A click toggles the day's collapse state in
 * LogUI and asks the menu to show or hide each of that day's entries already drawn under this
 * card. If no entry is selected, it then asks the menu to reselect. The menu is found with
 * GetComponentInParent on every access, so the card must sit under a LogUI.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class LogCategoryCard : CardUI<LogUI.LogCategoryInfo>
{
    [SerializeField]
    public TextMeshProUGUI categoryLabel;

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

    [SerializeField]
    public RectTransform xfm;

    public LogUI.LogCategoryInfo currentInfo;

    public RectTransform rect
    {
        get
        {
            return this.xfm;
        }
    }

    public LogUI menu
    {
        get
        {
            return base.GetComponentInParent<LogUI>();
        }
    }

    public override void Set(LogUI.LogCategoryInfo info)
    {
        this.currentInfo = info;
        this.Refresh(true, this.menu.newFlagCategories.Contains(info.day));

        expandCollapseButton.SetCallback(MouseClickExpand);
        expandCollapseButton.SetCallback(MouseHover, MouseInteractionType.OnPointerEnter);
        expandCollapseButton.SetCallback(ExitMouseHover, MouseInteractionType.OnPointerExit);

    }

    public void Refresh(bool hardRefresh, bool showNewFlag)
    {
        categoryLabel.text = this.currentInfo.day.ToString();
        // A down arrow marks a collapsed day, an up arrow an expanded one.
        expandCollapseButtonText.text = (this.menu.CardCollapsed(this.currentInfo) ? " \u25bc" : " \u25b2");

        // All three state groups start hidden on every refresh; Select later lights the selected
        // group.
        newGroup.alpha = 0f;
       
        selectedCG.alpha = 0f;
        hoveredCG.alpha = 0f;
    }

    /// <summary>
    /// The card is placed at x 0 and the given y. SetHeight always sets a height of 150.
    /// </summary>
    public void SetOffset(float offsetY)
    {
        this.rect.anchoredPosition = new Vector2(0f, offsetY);
        this.SetHeight(offsetY);
    }

    public void SetHeight(float offsetY)
    {
        this.rect.sizeDelta = new Vector2(this.rect.sizeDelta.x, 150f);
    }
    
    public override void Select(bool selected)
    {
        selectedCG.alpha = (selected ? 1f : 0f);
    }
    
    public void MouseClickExpand()
    {
        menu.ToggleCollapse(this.currentInfo);
        Refresh(false, menu.newFlagCategories.Contains(this.currentInfo.day));
        // Read after the toggle, so this is the state before the click. Example: an expanded day
        // toggles to collapsed, CardCollapsed returns true, and wasCollapsed is false.
        bool wasCollapsed = !menu.CardCollapsed(this.currentInfo);
        Debug.Log("This category card's expanded bool is... " + menu.CardCollapsed(this.currentInfo).ToString());
        // A missing dictionary or day gives an empty list, so the loop does nothing.
        List<LogUI.LogEntryInfo> dayEntries = this.menu.allLogEntries != null && this.menu.allLogEntries.ContainsKey(this.currentInfo.day) ? this.menu.allLogEntries[this.currentInfo.day] : new List<LogUI.LogEntryInfo>();
        for (int i = 0; i < dayEntries.Count; i++)
        {
            if (dayEntries[i].dayRecieved == this.currentInfo.day)
            {
                LogUI.LogEntryInfo logEntryInfo = dayEntries[i];
                LogUI.LogCatDeets requestedInfo = new LogUI.LogCatDeets
                {
                    logEntryInfo = logEntryInfo,
                    wasCollapsed = wasCollapsed,
                    requestedCategory = this.currentInfo.day
                };
                // Only entries whose card is already drawn under this category card get a request.
                // The request is hide if the day is now collapsed and show otherwise.
                if (this.menu.currentlyDrawnCards.TryGetValue(this, out List<LogEntryCard> drawnEntryCards) && drawnEntryCards.Exists(card => card.currentLogEntryInfo == logEntryInfo))
                {
                    if (this.menu.CardCollapsed(this.currentInfo))
                    {
                        this.menu.RequestHide(requestedInfo);
                    }
                    else
                    {
                        Debug.Log("HIDING AND SHOWING " + this.currentInfo.day);
                        this.menu.RequestShow(requestedInfo);
                    }
                }
            }
        }
        // With no entry selected, the current selection's index in orderedCardList is passed for
        // reselection.
        bool flag = this.menu.selectedEntryCard == null;
        if (flag)
        {
            this.menu.RequestSelectOrUnselect(this.currentInfo, 0, this.menu.orderedCardList.IndexOf(this.menu.selectedCard), false);
        }
    }
    
    public void MouseHover()
    {
        this.menu.SetCategoryHovered(this.currentInfo);
    }

    public void ExitMouseHover()
    {
        this.menu.SetCategoryHovered(null);
    }

    /// <summary>A day's card as the log's prefab held it: its label, collapse button and state groups.</summary>
    public static LogCategoryCard CreateView(Transform parent)
    {
        var card = UIMenu.CreatePart<LogCategoryCard>("LogCategoryCard", parent);
        card.xfm = card.gameObject.AddComponent<RectTransform>();
        card.canvasGroup = card.gameObject.AddComponent<CanvasGroup>();
        card.categoryLabel = UIMenu.CreatePart<TextMeshProUGUI>("Label", card.transform);
        card.expandCollapseButton = UIMenu.CreatePart<MouseInteraction>("ExpandCollapse", card.transform);
        card.expandCollapseButtonText = UIMenu.CreatePart<TextMeshProUGUI>("Text", card.expandCollapseButton.transform);
        card.newGroup = UIMenu.CreatePart<CanvasGroup>("New", card.transform);
        card.selectedCG = UIMenu.CreatePart<CanvasGroup>("Selected", card.transform);
        card.hoveredCG = UIMenu.CreatePart<CanvasGroup>("Hovered", card.transform);
        return card;
    }
}
