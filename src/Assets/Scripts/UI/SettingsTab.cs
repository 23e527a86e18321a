/*
 * Runs one tab of the settings menu over a GameSetting array. Set paints the tab selected or
 * unselected, marks the current option, and hands navigation lambdas to
 * MainMenu.Instance.ForceInverseNavigation. UpdateSelection later invokes whatever MainMenu holds
 * as weGoDownFn and undoWeGoUpFn. Those lambdas move _optionSelected, keep one option UI marked
 * through SetSelectedCarat, and scroll the view. RefreshUI copies stored values from
 * Settings.instance into each option's control, and RefreshLayout swaps in a new options array and
 * builds layout copies under _contentXfm.
 */
using System;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using NaughtyAttributes;

public class SettingsTab : MonoBehaviour
{
    [Header("Data")]
    [SerializeField] public string tabTitle;
    /// <summary>
    /// Replaced wholesale by RefreshLayout. _optionSelected indexes into this array.
    /// </summary>
    [ReadOnly] public SettingsMenu.GameSetting[] options;

    [Header("UI Elems")]
    [SerializeField] public CanvasGroup _mainCG;
    [SerializeField] public TextMeshProUGUI _tabText;
    [SerializeField] public RectTransform _contentXfm;
    
    [Space(10)]
    [SerializeField] public CanvasGroup selectedCG;
    [SerializeField] public CanvasGroup unselectedCG;
    [SerializeField] public CanvasGroup hoverCG;

    [Space(10)] 
    [SerializeField] public MouseInteraction mouseInteraction;

    [Space(10)] 
    [SerializeField] public ScrollRect scrollRect;
    [SerializeField] public Scrollbar scrollbar;
    [SerializeField] public RectTransform scrollViewport;
    [Space(10)]
    [SerializeField] public float settingHeight;
    [SerializeField] public float settingPadding;

    /// <summary>
    /// Tracks hover only, set by HoverOn and HoverOff; the tab's selected look comes from the flag
    /// passed to Set.
    /// </summary>
    public bool selected;
    /// <summary>
    /// Index of the highlighted option. The navigation lambdas clamp it to 0..options.Length-1;
    /// other readers use it raw.
    /// </summary>
    public int _optionSelected;
    public int numOptions => options.Length;
    /// <summary>
    /// An index at or past the end returns 0 without touching the field; otherwise the clamp only
    /// lifts negatives to 0 and writes back. With 5 options, 7 returns 0 and -2 becomes 0.
    /// </summary>
    public int optionSelectedInt
    {
        get
        {
            if ( _optionSelected >= options.Length )
                return 0;
            
            _optionSelected = Mathf.Clamp(_optionSelected, 0, options.Length-1);

            return _optionSelected;
        }
    }
    /// <summary>
    /// Needs a non-empty options array.
    /// </summary>
    public SettingsOptions optionSelected => options[optionSelectedInt].setting;
    
    
    /// <summary>
    /// Going by how SlotUI calls SetCallbacks, the first and third slots are pointer enter and
    /// click, so clickCB fires on both.
    /// </summary>
    public void Init( Action clickCB )
    {
        mouseInteraction.SetCallbacks( clickCB, null, clickCB );
    }
    
    public void Set( bool isSelected )
    {
        if ( isSelected )
        {
            // Only emptiness is checked here; _optionSelected is used without clamping.
            if ( options.Length > 0 )
                options[_optionSelected].UI.SetSelected(true);
        }
        
        // Unselected tabs are dimmed to 75% rather than hidden.
        _mainCG.alpha = isSelected ? 1 : 0.75f;
            
        selectedCG.alpha = isSelected ? 1 : 0;
        unselectedCG.alpha = isSelected ? 0 : 1;
        
        SetFirstSelected();

        // The EventSystem selection is cleared after the option UIs are marked, so the highlight
        // is tracked through _optionSelected rather than by Unity's selected object.
        EventSystem.current.SetSelectedGameObject(null);
        
        // Going right plays UI_SELECT and re-marks the current option. Undoing a left move
        // deselects it, with the deselect repeated after the sound.
        MainMenu.Instance.ForceInverseNavigation
        (
            _weGoRightFn: () => 
            {
                AkSoundEngine.PostEvent(AK.EVENTS.UI_SELECT, gameObject);
                SetFirstSelected();
            },
            _undoWeGoLeftFn: () => 
            {
                options[_optionSelected].UI.SetSelected(false);
                AkSoundEngine.PostEvent(AK.EVENTS.UI_SELECT, gameObject);
                options[_optionSelected].UI.SetSelected(false);
            }
        );

        MainMenu.Instance.ForceInverseNavigation
        (
            _weGoDownFn: () => 
            {
                // At index 0 nothing happens. Otherwise the post-decrement keeps the old index for
                // deselecting; for example, from 3, option 3 is cleared, and option 2 is selected
                // and scrolled to.
                if ( _optionSelected == 0 )
                    return;
            
                int prevSelected = _optionSelected--;
                options[prevSelected].UI.SetSelected(false);
                _optionSelected = Mathf.Clamp(_optionSelected, 0, options.Length-1);
                options[_optionSelected].UI.SetSelected(true);
                SetSelectedCarat(_optionSelected);
                UpdateScrollViewPosition(options[_optionSelected].UI.xfm);
            },
            _undoWeGoUpFn: () => 
            {
                // Mirror of the down lambda: it stops at the last option and otherwise steps the
                // index up by one.
                if ( _optionSelected == options.Length - 1 )
                    return;
            
                int prevSelected = _optionSelected;
                options[prevSelected].UI.SetSelected(false);
                _optionSelected++;
                _optionSelected = Mathf.Clamp(_optionSelected, 0, options.Length-1);
                options[_optionSelected].UI.SetSelected(true);
                SetSelectedCarat(_optionSelected);
                UpdateScrollViewPosition(options[_optionSelected].UI.xfm);
            }
        );
    }

    /// <summary>
    /// A negative diff runs the down lambda, lowering the index; a positive diff runs undoWeGoUp,
    /// raising it; 0 does nothing.
    /// </summary>
    public void UpdateSelection(int diff)
    {
        if ( diff < 0 )
            MainMenu.Instance.weGoDownFn?.Invoke();
        else if ( diff > 0 )
            MainMenu.Instance.undoWeGoUpFn?.Invoke();
    }

    public void RefreshLayout( SettingsMenu.GameSetting[] settings )
    {
        // _optionSelected is left as it was, so it can exceed the new length until a clamp or
        // optionSelectedInt reads it.
        options = settings;
        
        // The copy is parented without keeping world position and named after _contentXfm. Its
        // VerticalLayoutGroup has child control and expansion switched off, so instantiated rows
        // keep their prefab sizes.
        GameObject copyObject = new GameObject();
        copyObject.transform.SetParent(_contentXfm, false);
        copyObject.name = _contentXfm.name;
        RectTransform copyXfm = copyObject.AddComponent<RectTransform>();
        
        VerticalLayoutGroup copyLayoutGroup = copyObject.AddComponent<VerticalLayoutGroup>();
        // Requires a VerticalLayoutGroup on the same GameObject as _mainCG.
        copyLayoutGroup.spacing = _mainCG.GetComponent<RectTransform>().GetComponent<VerticalLayoutGroup>().spacing;
        copyLayoutGroup.childControlWidth = false;
        copyLayoutGroup.childControlHeight = false;
        copyLayoutGroup.childForceExpandWidth = false;
        copyLayoutGroup.childForceExpandHeight = false;

        const float stepOffset = 0.026f;
        const float stepSize = 306f;
        const bool isMK = false;

        for ( int i = 0; i < settings.Length; i++ )
        {
            var setting = settings[i];
            var assCombo = setting.UI;
            var prefabCombo = Instantiate(assCombo, copyXfm);
            RectTransform assDescXfm = null;
            
            // Only direct children of the new row are searched. If several share the name, the
            // last wins; if none does, assDescXfm stays null for the next line.
            foreach ( RectTransform xfm in prefabCombo.transform )
            {
                if (xfm.name == "GAME_SETTING_DESCRIPTION_TEXT")
                    assDescXfm = xfm;
            }

            TextMeshProUGUI settingText = assDescXfm.GetComponent<TextMeshProUGUI>();
            settingText.text = setting.title;
            
            int longestChoiceIndex = 0;

            // Only dropdowns with two or more entries are measured. Because the comparison is
            // strict, the first longest entry wins ties; for "Low", "Medium", "High" the index is
            // 1.
            if ( assCombo.IsDropdown && assCombo.dropdown.listEntries.Count > 1 )
            {
                for (int j = 0; j < assCombo.dropdown.listEntries.Count; j++)
                {
                    if (assCombo.dropdown.listEntries[j].Length > assCombo.dropdown.listEntries[longestChoiceIndex].Length)
                        longestChoiceIndex = j;
                }

                // This copy gets the longest entry as its label and the source's position. It and
                // the HorizontalLayoutGroup object are then passed to Destroy, which removes them
                // at the end of the frame.
                var choice = Instantiate(assCombo, copyXfm);

                TextMeshProUGUI choiceText = choice.label;
                choiceText.text = assCombo.dropdown.listEntries[longestChoiceIndex];

                void LocalInitComboUI(GameSettingUI combo)
                {
                    combo.transform.position = assCombo.transform.position;
                }

                LocalInitComboUI(choice);

                GameObject newObject = new GameObject();
                HorizontalLayoutGroup assComboHorizontalLayout = newObject.AddComponent<HorizontalLayoutGroup>();

                assComboHorizontalLayout.transform.SetParent(copyXfm);

                Destroy(choice.gameObject);
                Destroy(newObject);
            }
        }
    }

    public void RefreshScrolling()
    {
        if ( scrollRect == null )
            return;
        
        const float clamp = 1;
        // Rows that fit in the viewport, minus one, floored: a 500-high viewport with 100-high
        // rows gives 4, so the scrollbar gets 5 steps. Requires options to be non-empty.
        float scrollHeight = (scrollViewport.rect.size.y/options[_optionSelected].UI.xfm.rect.height)-1;
        scrollHeight = Mathf.Floor(scrollHeight);
        scrollbar.numberOfSteps = Mathf.RoundToInt(scrollHeight) + 1;
        // Because clamp is 1, this equals scrollHeight, for example 4. Scrollbar clamps size to
        // 0..1, so it ends up as 1.
        scrollbar.size = ((1f / clamp) / ((1f / scrollHeight)));
        // This equals _optionSelected / scrollHeight: index 2 of 4 gives 0.5, and index 0 gives
        // 1/infinity, which is 0.
        scrollbar.value = 1f / (scrollHeight / _optionSelected);
    }

    public void RefreshUI()
    {
        var settings = Settings.instance;
        // Each option's stored value must exist in the dictionary for its kind. Sliders are set
        // without notifying listeners. A stored dropdown string missing from the list gives
        // IndexOf -1, which is raised to entry 0.
        foreach (var option in options)
        {
            if (option.UI.IsToggle) option.UI.toggle.Set(settings.boolSettings[option.setting].value);
            if (option.UI.IsSlider) option.UI.slider.SetWithoutNotify(settings.floatSettings[option.setting].value);
            if (option.UI.IsDropdown) option.UI.dropdown.curSelection = Mathf.Max(0, option.UI.dropdown.listEntries.IndexOf(settings.stringSettings[option.setting].value));
        }
        RefreshText();
    }

    public void RefreshText()
    {
        _tabText.text = tabTitle;
        
        for ( int i = 0; i < options.Length; i++ )
        {
            options[i].UI.RefreshText();
        }
    }

    public void SetFirstSelected()
    {
        if ( options.Length == 0 )
            return;

        // The current option is marked first; SetSelectedCarat then clears every other option.
        options[_optionSelected].UI.SetSelected(true);
    
        SetSelectedCarat(_optionSelected);
    }

    public void SetSelectedCarat(int index)
    {
        // A negative index is ignored. An index past the end is clamped to the last option, so 9
        // with 4 options becomes 3.
        if ( index < 0 )
            return;

        index = Mathf.Clamp(index, 0, options.Length-1);
        
        for ( int i = 0; i < options.Length; i++ )
        {
            if ( i == index )
                continue;
            
            options[i].UI.SetSelected(false);
        }
        
        options[index].UI.SetSelected(true);
    }

    public void UpdateScrollViewPosition(RectTransform selectedRect)
    {
        if ( scrollRect == null )
            return;
        
        // The content moves up by the selected row's negated rect.y. Clamp with pos as the upper
        // bound floors the result at 0: rect.y -60 gives 60, and rect.y 20 gives 0.
        float pos = (selectedRect.rect.y * -1);
        pos = Mathf.Clamp(pos, 0, pos);
        _contentXfm.localPosition = new Vector2(_contentXfm.localPosition.x, pos);
        
        // Vertical position is 1 - (index+1)/count. With 4 options, index 1 gives 0.5 and the last
        // index gives 0, the bottom.
        int scrollHeight = _optionSelected + 1;
        scrollHeight = Mathf.Clamp(scrollHeight, 0, 1000);
        scrollRect.normalizedPosition = new Vector2( 0, 1-(  (1f / options.Length) * scrollHeight ) );
    }

    public void ForceLayoutUpdateFromScrollbar()
    {
        if ( scrollbar == null )
            return;
        
        Vector2 contentSize = _contentXfm.sizeDelta;
        // Height grows by scrollbar.value*10 and is restored in the same call, so sizeDelta ends
        // unchanged.
        _contentXfm.sizeDelta = new Vector2(contentSize.x, contentSize.y + (scrollbar.value*10));
        _contentXfm.sizeDelta = new Vector2(contentSize.x, contentSize.y);
    }
    
    public void HoverOn()
    {
        selected = true;
        hoverCG.alpha = 1;
    }
    
    public void HoverOff()
    {
        selected = false;
        hoverCG.alpha = 0;
    }

    public void OnMenuClose()
    {
    }
}
