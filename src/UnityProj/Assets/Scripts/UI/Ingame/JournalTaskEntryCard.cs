/*
 * Journal task card. Set shows the quest title. Refresh colors the title, percent, time and
 * progress bar from the completed, priority and hover state, and moves the card. Mouse handlers
 * forward clicks to JournalUI and toggle hover, and each hover change immediately re-runs a soft
 * Refresh. Refreshing a completed card clears its new flag and stores the active quest ids as the
 * last viewed tasks.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;

public partial class JournalTaskEntryCard : CardUI<JournalUI.TaskEntryInfo>
{
    [SerializeField] public TextMeshProUGUI taskTitle;

    // NOTE this is where progress bar is relative to completion.
    [SerializeField] public CanvasGroup progressCG;
    [SerializeField] public Image progressBG;
    [SerializeField] public Image progressFill;
    [SerializeField] public TextMeshProUGUI progressPercent;
    [SerializeField] public TextMeshProUGUI time;

    [SerializeField] public CanvasGroup pinBox;
    [SerializeField] public CanvasGroup pinnedImage;

    [Header("Transform Settings")]
    [SerializeField] public RectTransform xfm;

    [Header("State Notifiers")]
    [SerializeField] public CanvasGroup newGroup;
    [SerializeField] public CanvasGroup selectedCG;
    [SerializeField] public CanvasGroup hoveredCG;

    [Space(10)]
    [SerializeField] public Color normalTextColor; 
    [SerializeField] public Color normalFillBGColor;
    [SerializeField] public Color priorityTextColor;
    [SerializeField] public Color priorityFillBGColor;
    [SerializeField] public Color highlightedTextColor;
    [SerializeField] public Color highlightedFillBGColor;
    [SerializeField] public Color completedTextColor;
    public JournalUI.TaskEntryInfo currentInfo;

    public JournalUI menu => (JournalUI)_parentPage;
    public RectTransform rect => xfm;

    public override void Set(JournalUI.TaskEntryInfo info)
    {
        // info.questData must be set, since its title names both the object and the title text.
        currentInfo = info;
        gameObject.SetActive(true);

        if (Time.timeSinceLevelLoad < 1f)
        {
            newGroup.alpha      = 0f;;
            selectedCG.alpha    = 0f;
            hoveredCG.alpha     = 0f;
        }

        // Initial text and naming.
        gameObject.name = info.questData.title;
        
        // Update task card visuals.
        taskTitle.text = info.questData.title;
    }
    public void Refresh(bool hardRefresh, bool showNewFlag)
    {
        if (hardRefresh) Set(currentInfo);
        else             SetOffset(currentInfo.offsetInList.y);

        // Priority impacts the text color.
        Color c_text, c_fillBG;
        // Completed tasks use completedTextColor, keep the fill's current color and drop their new
        // flag. Otherwise priority picks the base colors, and hover overrides both.
        if (currentInfo.completed)
        {
            c_text   = completedTextColor;
            c_fillBG = progressFill.color;
            TryRemoveNewFlag();
        }
        else 
        {
            if (currentInfo.priority) {c_text = priorityTextColor;    c_fillBG = priorityFillBGColor;}
            else                      {c_text = normalTextColor;      c_fillBG = normalFillBGColor;}

            c_text   = currentInfo.hover ? highlightedTextColor   : c_text;
            c_fillBG = currentInfo.hover ? highlightedFillBGColor : c_fillBG;
        }

        taskTitle.color = c_text;

        progressPercent.color = c_text;
        // Progress from 0 to 1 is shown as a rounded percent, so 0.456 reads "46%".
        progressPercent.text = $"{Mathf.RoundToInt(currentInfo.questData.ReturnCompletionProgress()*100)}%";

        time.color            = c_text;
        // Completed tasks show no time.
        time.text             = currentInfo.completed ? "" : currentInfo.questData.validTimeRemaining(); 
        
        progressBG.color      = c_fillBG;
        // The background and the fill get the same color.
        progressFill.color    = c_fillBG;
    }
    /// <summary>
    /// Moves the card only when its current y lies between the scroll view rect's yMin and yMax
    /// minus the card height; otherwise the card stays put. MoveThisFrame is called before the
    /// move.
    /// </summary>
    public void SetOffset (float offsetY)
    {
        Rect rect = menu.scrollView.rect;
        bool offScreen = xfm.anchoredPosition.y > rect.yMin
                      && xfm.anchoredPosition.y < rect.yMax - xfm.sizeDelta.y;
        if (!offScreen)
        {
        }
        else 
        {
            MoveThisFrame();
            xfm.anchoredPosition = new Vector2(xfm.anchoredPosition.x, offsetY);
        }
    }
    public override void Hide() 
    {
        gameObject.SetActive(false);
        shown = false;
    }	
    /// <summary>
    /// Show also clears hover, which runs a soft Refresh, so currentInfo must already be set.
    /// </summary>
    public override void Show() 
    {
        gameObject.SetActive(true);
        shown = true;
    	ExitMouseHover();
    }
    public override void Select(bool selected)
    {
        selectedCG.alpha = selected ? 1 : 0;
    }    

    public override void Expand(bool expand)
    {
        currentInfo.expanded = expand;
    }

    public void MouseLeftClick() 
    {
        menu.LeftClickSelectTask(this);
    }
    public void MouseRightClick() 
    {
        menu.RightClickSelectTask(this);
    }
    public void MouseHover() 
    {
        hoveredCG.alpha = 1;

        currentInfo.hover = true;
        Refresh(false, false);
    }
    public void ExitMouseHover() 
    {
        hoveredCG.alpha = 0;

        currentInfo.hover = false;
        Refresh(false, false);
    }
    /// <summary>
    /// Acts only when the card was last modified in the menu's current version. It then blanks that
    /// marker, hides the new indicator and copies the menu's active quest ids into
    /// PlayerData.lastViewedTasks.
    /// </summary>
    public void TryRemoveNewFlag()
    {
        if (currentInfo.lastModifiedInVersion == menu.CurrentVersion)
        {
            currentInfo.lastModifiedInVersion = "";
            newGroup.alpha = 0f;

            PlayerData playerData = Database.Get<PlayerData>();
            playerData.lastViewedTasks = menu.currentInfoData.activeQuestIds;
        }
    }

    /// <summary>A task card's view as the journal's prefab held it: its title, progress and time texts and state groups.</summary>
    public static JournalTaskEntryCard CreateView(Transform parent)
    {
        var card = new GameObject("TaskEntryCard").AddComponent<JournalTaskEntryCard>();
        card.transform.SetParent(parent);
        card.canvasGroup = card.gameObject.AddComponent<CanvasGroup>();
        card.xfm = card.gameObject.AddComponent<RectTransform>();
        card.taskTitle = new GameObject("Title").AddComponent<TextMeshProUGUI>();
        card.progressPercent = new GameObject("Progress").AddComponent<TextMeshProUGUI>();
        card.time = new GameObject("Time").AddComponent<TextMeshProUGUI>();
        card.newGroup = new GameObject("New").AddComponent<CanvasGroup>();
        card.selectedCG = new GameObject("Selected").AddComponent<CanvasGroup>();
        card.hoveredCG = new GameObject("Hovered").AddComponent<CanvasGroup>();
        card.pinBox = new GameObject("PinBox").AddComponent<CanvasGroup>();
        card.pinnedImage = new GameObject("Pinned").AddComponent<CanvasGroup>();
        card.progressCG = new GameObject("ProgressBar").AddComponent<CanvasGroup>();
        // The progress background sits on the progress bar object itself, and every part is
        // parented directly under the card.
        card.progressBG = card.progressCG.gameObject.AddComponent<Image>();
        card.progressFill = new GameObject("Fill").AddComponent<Image>();
        foreach (Component part in new Component[] { card.taskTitle, card.progressPercent, card.time, card.newGroup, card.selectedCG, card.hoveredCG, card.pinBox, card.pinnedImage, card.progressCG, card.progressFill })
            part.transform.SetParent(card.transform);
        return card;
    }
}
