/*
 * Recipe slot on the recipe page. Set stores the recipe both in recipeData and through SetData,
 * then shows the output icon and masks. MakeCallbacks connects mouse hover and click to the owning
 * RecipePageUI. While a craftable resource's recipe is the page's current recipe, Update starts a
 * looping coroutine that pulses selectedIndication whenever none is running. StopAnims ends the
 * coroutine and hides the indicator.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using TMPro;

using NaughtyAttributes;

public class RecipeSlotUI : MouseInteraction
{
    // save space in the canvas rect tree by unserializing this unless there's reason to be public.
    [NonSerialized] public SchematicsRecipeData recipeData;

    public ResourceInfo _resourceType;
    [SerializeField] public CanvasGroup coloredMask;
    [SerializeField] public CanvasGroup grayedOutMask;
    [SerializeField] public CanvasGroup redMask;

    [SerializeField] public CanvasGroup undiscoveredGroup;
    [SerializeField] public CanvasGroup undiscoveredGlow;
    [SerializeField] public RectTransform bouncingUndiscovered;
    [SerializeField] public AnimationCurve bounceCurve;

    [SerializeField] public List<Image> resourceIcons;
    [SerializeField] public List<CanvasGroup> selectedMasks;

    [SerializeField] public List<TextMeshProUGUI> resourceCountTexts;

    [SerializeField] public RectTransform _rect;
    public ResourceInfo resourceType => _resourceType;
    public RectTransform rect => _rect;

    [Space(10)]
    [SerializeField] public CanvasGroup selectedIndication;
    [SerializeField] public float selectionDuration;
    [SerializeField] public float fadeOutTime = 0.3f;
    [SerializeField] public AnimationCurve fadeCurve;
    public Coroutine _curAnim;
    public RecipePageUI _recipePageUI;
    public float initialXPos;

    public void Start ()
    {
    }
    public void Update() 
    {
        if (_curAnim == null && _resourceType != null && _resourceType.IsPlayerCraftable())
        {
            var info = GetData<SchematicsRecipeData>();
            bool selected = _recipePageUI is null ? false : _recipePageUI.currentRecipeSO == info; // recipe data won't match if menu is closed.
            if (selected)
                ShowSelection();
        }
    }
    public void SetSelected (bool selected)
    {
        if (selected) { ShowSelection(); }
        else          { StopAnims();}
    }
    
    /// <summary>
    /// Must run before any hover or click, since both handlers dereference _recipePageUI.
    /// </summary>
    public void MakeCallbacks(RecipePageUI recipePageUI)
    {
        _recipePageUI = recipePageUI;
        onMouseOver += HandleMouseOver;
        onClick.AddListener(HandleClick);
    }
    /// <summary>
    /// Reads _isMouseOver rather than isEntering, so the hovered recipe is this slot's resource
    /// while the pointer is over it and null otherwise.
    /// </summary>
    public void HandleMouseOver (bool isEntering) 
    {
        _recipePageUI.SetHoveredRecipe(_isMouseOver ? _resourceType : null);
    }
    /// <summary>
    /// Only a left click on a slot that holds recipe data makes that recipe the page's current one.
    /// </summary>
    public void HandleClick (bool leftClick)
    {
        if (leftClick && GetData<SchematicsRecipeData>() != null)
        {
            _recipePageUI.SetCurrentRecipe(GetData<SchematicsRecipeData>());
        }
    }
    /// <summary>
    /// The recipe's second output, or null when there is no recipe or only one output.
    /// </summary>
    public ResourceInfo ReturnSecondaryInfo()
    {
        return recipeData != null && recipeData.outputTypes.Length > 1 ? recipeData.outputTypes[1] : null;
    }
    /// <summary>
    /// Passing craftableIn as false shows the red mask, and the colored mask shows only for
    /// resources the tech tree knows. Count texts are white for an empty slot and a fixed color
    /// otherwise.
    /// </summary>
    public void Set(SchematicsRecipeData recipe, ResourceInfo info, int quantity, bool craftableIn = true) 
    {
        recipeData = recipe;
        SetData(recipe);
        _resourceType = info;

        for (int i = 0; i < resourceIcons.Count; i++)
        {
            resourceIcons[i].gameObject.SetActive(info != null);
            resourceIcons[i].sprite = info is null ? null : info.sprite;
            
            selectedMasks[i].gameObject.SetActive(false);
        }
        bouncingUndiscovered.gameObject.SetActive(false);

        grayedOutMask.alpha = 0;
        if   (craftableIn) redMask.alpha = 0;
        else               redMask.alpha = 1;
        bool seenIt = TechTreeState.instance.IsResourceKnown(info);
        coloredMask.alpha = seenIt ? 1 : 0;

        Color textColor = new Color(0.2573848f, 0.35546875f, 0.46875f);
        foreach (TextMeshProUGUI tmp in resourceCountTexts)
            tmp.color = info == null ? Color.white : textColor;
    }
    public void Clear() 
    {
        recipeData = null;
        SetData<SchematicsRecipeData>(null);
        _resourceType = null;

        for (int i = 0; i < resourceIcons.Count; i++)
        {
            resourceIcons[i].gameObject.SetActive(false);
            selectedMasks[i].gameObject.SetActive(false);
        }
        bouncingUndiscovered.gameObject.SetActive(false);

        coloredMask.alpha = 0;
    }
    /// <summary>
    /// Stops any running pulse first, so one coroutine at most drives the indicator.
    /// </summary>
    public void ShowSelection()
    {
        if  (_curAnim != null)
             StopAnims();
        _curAnim = StartCoroutine(SelectedAnim());
    }
    public void StopAnims()
    {
        if (_curAnim != null)
            StopCoroutine(_curAnim);
        _curAnim = null;
        selectedIndication.alpha = 0;
    }
    /// <summary>
    /// Alpha ramps from 0 toward 1 over each selectionDuration seconds of Time.time and then wraps,
    /// so the duration must be positive. With a duration of 1 at time 12.25 the alpha is 0.25. The
    /// loop runs until StopAnims ends it.
    /// </summary>
    public IEnumerator SelectedAnim()
    {
        float t = 0;
        while (true) 
        {
            selectedIndication.alpha = (Time.time % selectionDuration) / selectionDuration;
            // Wait until next frame
            yield return null;
        }
    }
}
