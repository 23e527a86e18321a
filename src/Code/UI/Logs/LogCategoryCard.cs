using System;
using ISIS;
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
        this.Refresh(true, this.menu.DoesCategoryHaveNewFlag(info.category));

        expandCollapseButton.AddCallbackFunc_Release(MouseClickExpand);
        expandCollapseButton.AddCallbackFunc_Hover(MouseHover);
        expandCollapseButton.AddCallbackFunc_ExitHover(ExitMouseHover);

    }

    public void Refresh(bool hardRefresh, bool showNewFlag)
    {
        categoryLabel.text = this.currentInfo.category;
        expandCollapseButtonText.text = (this.menu.CardCollapsed(this.currentInfo) ? " \u25bc" : " \u25b2");

        newGroup.alpha = 0f;
       
        selectedCG.alpha = 0f;
        hoveredCG.alpha = 0f;
    }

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
        Refresh(false, menu.DoesCategoryHaveNewFlag(this.currentInfo.category));
        bool wasCollapsed = !menu.CardCollapsed(this.currentInfo);
        Debug.Log("This category card's expanded bool is... " + menu.CardCollapsed(this.currentInfo).ToString());
        for (int i = 0; i < this.menu.logEntryInfo.Count; i++)
        {
            if (this.menu.logEntryInfo[i].category == this.currentInfo.category)
            {
                LogUI.LogEntryInfo logEntryInfo = this.menu.logEntryInfo[i];
                LogUI.LogCatDeets requestedInfo = new LogUI.LogCatDeets
                {
                    logEntryInfo = logEntryInfo,
                    wasCollapsed = wasCollapsed,
                    requestedCategory = this.currentInfo.category
                };
                if (this.menu.currentlyDrawnCards[this.menu.categoryPool.GetCardWithInfo(this.currentInfo)].Contains(this.menu.entryPool.GetCardWithInfo(logEntryInfo)))
                {
                    if (this.menu.CardCollapsed(this.currentInfo))
                    {
                        this.menu.RequestHide(requestedInfo);
                    }
                    else
                    {
                        Debug.Log("HIDING AND SHOWING " + this.currentInfo.label);
                        this.menu.RequestShow(requestedInfo);
                    }
                }
            }
        }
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
}
