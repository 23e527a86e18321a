/*
 * Runs one category button in the tech tree, on top of MouseInteraction. InitButton stores the
 * category and grid, picks a sprite by the category's enum value, and writes the category name
 * into every non-null label. It also sets the grayed-out and unselected groups, which never show
 * together, and clears hover and selected. Update sets the notification badge every frame from
 * DoesHaveAnyNotifications, which returns false, so the badge alpha is 0.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TechTreeCategoryButton : MouseInteraction
{
    [Tooltip("Will be visible when the category is inactive and the player can't select it")]
    [SerializeField] public CanvasGroup grayedOutCanvasGroup;
    [Tooltip("Will be visible as the default state of the button if it's NOT inactive and not hovered")]
    [SerializeField] public CanvasGroup unselectedCanvasGroup;
    [Tooltip("Will be visible when the player is hovering their mouse over the button")]
    [SerializeField] public CanvasGroup hoverCanvasGroup;
    [Tooltip("Will be visible when the button is selected - when the associated category is shown in the tech tree")]
    [SerializeField] public CanvasGroup selectedCategoryCanvasGroup;
    [Tooltip("Will be visible when any of the nodes inside the category has a NEW indicator")]
    [SerializeField] public CanvasGroup newNotificationBadge;

    [Space(10)]
    [Tooltip("Will all be populated with the name of the associated category")]
    [SerializeField] public TextMeshProUGUI[] categoryNames;

    public Unlock.TechCategory myCategory => _myCategory;

    public bool grayedOut;

    public Unlock.TechCategory _myCategory;
    public TechTreeGrid myGrid;

    public bool hovered;

    public Sprite colors;

    public void InitButton(TechTreeGrid gridUI, Unlock.TechCategory category, bool grayOut)
    {
        _myCategory = category;
        // Sprites are indexed by the enum's integer value, so the array must follow the enum
        // order.
        colors = GameDefines.instance.techCategorySprites[(int)_myCategory];
        
        // Enum ToString gives the member name, for example the identifier itself rather than a
        // localised label.
        string name = category.ToString();

        foreach ( var categoryName in categoryNames )
        {
            if (categoryName != null)
            {
                categoryName.text = name;
            }
        }
        
        grayedOut = grayOut;
        myGrid = gridUI;
        
        grayedOutCanvasGroup.alpha = grayedOut ? 1 : 0;
        unselectedCanvasGroup.alpha = grayedOut ? 0 : 1;

        SetHoverState(false);
        selectedCategoryCanvasGroup.alpha = 0;
    }

    public void Update()
    {
        UpdateNotificationState();
    }

    /// <summary>
    /// Depends on myGrid, which is set in InitButton.
    /// </summary>
    public bool selectedCategory => myCategory == myGrid.curCategory;
    
    public void SetHoverState(bool hover)
    {
        hoverCanvasGroup.alpha = hover ? 1 : 0;
        
        hovered = hover;
    }
    
    public void UpdateNotificationState()
    {
        newNotificationBadge.alpha = DoesHaveAnyNotifications() ? 1 : 0;
    }
    
    public bool DoesHaveAnyNotifications()
    {
        return false;
    }
}
