/*
 * Displays a resource slot for a stack, a single resource, a recipe's outputs or an upgrade cost.
 * Each Set overload fills the icons, the optional count text and the regular and red masks. Clear
 * resets the stack and hides the icons. Highlight and selection are separate: highlight toggles
 * fullHighlightImg, while selection toggles the icons and the hover image.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using NaughtyAttributes;

public class ResourceSlotUI : MouseInteraction
{
    public ResourceStack resourceStack;
    public SchematicsRecipeData recipeData;
    public SlotVisibility visibility;

    [SerializeField] public Image fullHighlightImg;
    [Space(10)]
    [SerializeField] public List<Image> resourceIcons;
    [Space(10)]
    [SerializeField] public CanvasGroup reddedOutMassk;
    [SerializeField] public CanvasGroup regularMask;
    [Space(10)]
    [SerializeField] public Image hoverImage;

    [SerializeField] public TextMeshProUGUI resourceCountText;

    // Pip GUI
    [Header("Number of Ingredient Pips")]
    [SerializeField] public CanvasGroup pipsGroup;
    [SerializeField] public List<CanvasGroup> pips;

    [Space(10)]
    [SerializeField] public RectTransform _rect;
    public RectTransform rect => _rect;

    public void Highlight()                   { fullHighlightImg.enabled = true; }
    public void Unhighlight()                 { fullHighlightImg.enabled = false; }
    public void SetHighlighted (bool selected) 
    {
        if  (selected) Highlight();
        else           Unhighlight();
    }
    public void SetSelected (bool selected)
    {
        if (selected) { Select(); }
        else          { Deselect(); }
    }
    public void Select() 
    {  
        foreach (Image img in resourceIcons)
            img.enabled = true;
        hoverImage.enabled = true;
    }
    public void Deselect()
    {
        foreach (Image img in resourceIcons)
            img.enabled = false;
        hoverImage.enabled = false;
    }

    public void SetAlpha(float alpha)
    {
    }
    /// <summary>
    /// Resolves the stack's id to a ResourceInfo and shows the player's owned count over
    /// stack.count. When valid, 3 owned of a cost of 5 reads "3 / 5"; when invalid, the space is
    /// dropped and "3 /5" shows in red.
    /// </summary>
    public void Set(in ResourceStack stack, bool valid = true, int numIngredients = 0) 
    {
        // If setting from UI elements, the data was destroyed. Set it back.
        resourceStack = stack;

        // DEPRECATED. RecipeSlotUI only.
        recipeData = null;

        ResourceInfo _resourceType = SaveState.GetResInfoFromId(stack.id);

        for (int i = 0; i < resourceIcons.Count; i++)
        {
            resourceIcons[i].gameObject.SetActive(true);
            resourceIcons[i].sprite = _resourceType.sprite;

        }

        // The count text is optional; slots without it only update icons and masks.
        if (resourceCountText != null)
        {
            int count = Player.instance.inventory.GetResourceCount(_resourceType);

            resourceCountText.text = $"{count} /{(valid ? " " : "")}{stack.count}";
            resourceCountText.color = valid ? Color.white : Color.red;
        }
        // The red and regular masks are always set opposite to each other.
        reddedOutMassk.alpha = valid ? 0 : 1;
        regularMask.alpha    = valid ? 1 : 0;
    }
    /// <summary>
    /// Hides all pips and stores a zero-count stack for the resource, or for id 0 when info is
    /// null. The text always ends in 0. It turns red only when valid is set and the player owns
    /// none, so valid with 0 owned gives a red "0 / 0".
    /// </summary>
    public void Set(ResourceInfo info, bool valid = true, int numIngredients = 0)
    {
        pipsGroup.alpha = 0;
        for (int i = 0; i < pips.Count; i++)
            pips[i].alpha = 0;

        ResourceStack stack = new ResourceStack(0, 0);
        if (info != null) stack = new ResourceStack(info, 0);
        resourceStack = stack;

        // DEPRECATED. RecipeSlotUI only.
        recipeData = null;

        for (int i = 0; i < resourceIcons.Count; i++)
        {
            resourceIcons[i].gameObject.SetActive(true);
            resourceIcons[i].sprite = info is null ? null : info.sprite;

        }

        if (resourceCountText != null)
        {
            int count = Player.instance.inventory.GetResourceCount(info);

            resourceCountText.text = $"{count} /{(valid ? " " : "")}{0}";

            // If the player has none in their inventory, and was there is none requested here
            bool isValid = !(valid && count <= 0);
            resourceCountText.color = isValid ? Color.white : Color.red;
        }
        reddedOutMassk.alpha = valid ? 0 : 1;
        regularMask.alpha    = valid ? 1 : 0;
    }
    /// <summary>
    /// Looks up the id and passes the result to the ResourceInfo overload.
    /// </summary>
    public void Set(int resId, bool valid = true, int numIngredients = 0) 
    {
        Set(SaveState.GetResInfoFromId(resId), valid, numIngredients);
    }
    /// <summary>
    /// Blanks every icon sprite first. Then each recipe output, in order, fills the next icon with
    /// its sprite if the tech tree knows the resource, and unknown outputs stay blank. Outputs
    /// beyond the icon count are skipped. The count text is emptied, so resourceCountText must be
    /// assigned for this overload.
    /// </summary>
    public void Set(SchematicsRecipeData recipe, bool valid = true) 
    {
        foreach (Image img in resourceIcons)
        {
            img.gameObject.SetActive(true);
            img.sprite = null;
        }

        recipeData = recipe;

        bool anyValid = false;
        List<ResourceStack> ingredientList = new List<ResourceStack>(recipe.ingredients);
        if (recipe.schematicInput is not null)
            ingredientList.Add(new(recipe.schematicInput, 1));

        TechTreeState playerData = TechTreeState.instance;
        int i = 0;
        foreach(ResourceStack resourceStack in recipe.resourceOutputs)
        {
            ResourceInfo resourceInfo = resourceStack.info;
            int quantity = resourceStack.count;

            bool craftable = playerData.IsRecipeKnown(recipe);
            bool discoveredRecipe = playerData.IsResourceKnown(resourceInfo);
            bool buildable = resourceInfo.buildable && playerData.IsResourceKnown(resourceInfo);

            bool shouldBeVisible = craftable || discoveredRecipe || buildable;
            anyValid = anyValid || shouldBeVisible;

            UnityEngine.Debug.Log($"{resourceInfo.name} is {shouldBeVisible}");

            if (i < resourceIcons.Count)
                resourceIcons[i++].sprite = playerData.IsResourceKnown(resourceInfo) ? resourceInfo.sprite : null;
        }

        resourceCountText.text = "";
        reddedOutMassk.alpha = valid ? 0 : 1;
        regularMask.alpha    = valid ? 1 : 0;
    }
    /// <summary>
    /// Overwrites upgradeInfo.rawSprite with the base resource's child element at upgrade.level
    /// when that level is in range, and keeps it otherwise. The upgrade cost becomes the stack
    /// count that the stack overload displays.
    /// </summary>
    public void Set(UpgradeInfo upgrade) 
    {
        ResourceInfo upgradeInfo = upgrade.upgradeResource;
        ResourceStack stack = new ResourceStack(upgradeInfo, 0);
        
        upgradeInfo.rawSprite = upgrade.level >= upgradeInfo.baseResource.GetChildElements().Count ? upgradeInfo.rawSprite : upgradeInfo.baseResource.GetChildElements()[upgrade.level].rawSprite;
        stack.count = upgrade.cost;

        hoverImage.enabled = false;

        Set(stack);
    }
    /// <summary>
    /// Resets the stack and strips and disables every icon, but leaves the masks as they are.
    /// </summary>
    public virtual void Clear() 
    {
        recipeData = null;
        resourceStack = new();
        foreach (Image img in resourceIcons)
            img.sprite = null;

        if (resourceCountText != null)
        {
            resourceCountText.text = $"";
            resourceCountText.color= Color.white;
        }

        foreach (Image img in resourceIcons)
            img.enabled = false;
    }
    public void SetVisible(bool visible) 
    {
    }
}
