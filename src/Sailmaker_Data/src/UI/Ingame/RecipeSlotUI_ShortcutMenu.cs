/*
 * Shows one resource in a shortcut-menu grid. Set fills the icons, masks and shortcut-index labels
 * for a resource; Clear empties the slot; SetSelected and Toggle drive the selected and
 * highlighted masks. The colored mask lights only when the player's known shortcut recipes contain
 * the slot's resource.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class RecipeSlotUI_ShortcutMenu : MonoBehaviour
{
    public ResourceInfo _resourceType;
    [SerializeField] public CanvasGroup coloredMask;
    [SerializeField] public CanvasGroup grayedOutMask;

    [SerializeField] public List<Image> resourceIcons;
    [SerializeField] public List<CanvasGroup> selectedMasks;
    [SerializeField] public CanvasGroup highlightedMask;

    [SerializeField] public List<CanvasGroup> toolbarIndexMasks;
    [SerializeField] public List<TextMeshProUGUI> toolbarIndexTexts;

    [SerializeField] public RectTransform _rect;
    public Vector2Int coords;
    public RecipeGroupUI targetHeader;
    public bool selected;
    public ResourceInfo resourceType => _resourceType;
    public RectTransform rect => _rect;

    /// <summary>
    /// The selected masks follow the flag, while the highlight is set independently and defaults to
    /// off.
    /// </summary>
    public void SetSelected (bool selected, bool highlighted = false)
    {
        this.selected = selected;
        foreach (CanvasGroup mask in selectedMasks)
            mask.alpha = selected ? 1 : 0;
        highlightedMask.alpha = highlighted ? 1 : 0;
    }
    /// <summary>
    /// Flips the selection and keeps the current highlight, which is read back from the mask's
    /// alpha.
    /// </summary>
    public void Toggle ()
    {
        SetSelected(!selected, highlightedMask.alpha > 0);
    }
    /// <summary>
    /// Lights only the toolbar-index mask at position index, so the default -1 lights none. Every
    /// index text gets the key binding text for index when index is among the unlocked action
    /// indices, and is empty otherwise.
    /// </summary>
    public void SetAsShortcut (int index = -1)
    {

        for (int i = 0; i < toolbarIndexMasks.Count; i++)
            toolbarIndexMasks[i].alpha = i == index ? 1 : 0;
        for (int i = 0; i < toolbarIndexTexts.Count; i++)
            toolbarIndexTexts[i].text = PlayerState.unlockedActionIndices().Contains(index) ? $"{RecipeMemory.keybindingText[index]}" : "";
    }
    public void Set(ResourceInfo info, int shortcutIndex = -1) 
    {
        _resourceType = info;

        // resourceIcons and selectedMasks are indexed together, so selectedMasks needs at least as
        // many entries as resourceIcons.
        for (int i = 0; i < resourceIcons.Count; i++)
        {
            resourceIcons[i].gameObject.SetActive(info != null);
            resourceIcons[i].sprite = info is null ? null : info.sprite;
            
            // Every Set hides the selected masks, whatever their previous state.
            selectedMasks[i].gameObject.SetActive(false);
        }
        SetAsShortcut(shortcutIndex);

        grayedOutMask.alpha = 0;
        coloredMask.alpha = Database.Get<PlayerData>().knownShortcutRecipes.Contains(info) ? 1 : 0;
    }
    public void Clear() 
    {
        _resourceType = null;

        for (int i = 0; i < resourceIcons.Count; i++)
        {
            resourceIcons[i].gameObject.SetActive(false);
            selectedMasks[i].gameObject.SetActive(false);
        }

        coloredMask.alpha = 0;
    }
 }
