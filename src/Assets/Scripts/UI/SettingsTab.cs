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

    public bool selected;
    public int _optionSelected;
    public int numOptions => options.Length;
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
    public SettingsOptions optionSelected => options[optionSelectedInt].options[optionSelectedInt];
    
    
    public void Init( Action clickCB )
    {
        mouseInteraction.SetupCallbacks( clickCB, null, clickCB );
    }
    
    public void Set( bool isSelected )
    {
        if ( isSelected )
        {
            if ( options.Length > 0 )
                options[_optionSelected].options[_optionSelected].Select(true, _contentXfm);
            
            MainMenu.Instance.currentSelectable = mouseInteraction.selectable;
        }
        
        _mainCG.alpha = isSelected ? 1 : 0.75f;
            
        selectedCG.alpha = isSelected ? 1 : 0;
        unselectedCG.alpha = isSelected ? 0 : 1;
        
        mouseInteraction.selectable.Select();
        mouseInteraction.selectable.selectedCarat.gameObject.SetActive(isSelected);

        if ( options.Length > 0 )
        {
            Color c = options[_optionSelected].options[_optionSelected].assComboSelector.highlightColor;
            c.a = isSelected ? 1 : 0.5f;
            options[_optionSelected].options[_optionSelected].assComboSelector.highlightColor = c;
        }
        
        SetFirstSelected();

        EventSystem.current.SetSelectedGameObject(null);
        
        MainMenu.Instance.ForceInverseNavigation
        (
            _weGoRightFn: () => 
            {
                AkSoundEngine.PostEvent(AK.EVENTS.UI_SELECT, gameObject);
                SetFirstSelected();
            },
            _undoWeGoLeftFn: () => 
            {
                options[_optionSelected].options[_optionSelected].Select(false, _contentXfm);
                options[_optionSelected].options[_optionSelected].CheckValueChanges();
                AkSoundEngine.PostEvent(AK.EVENTS.UI_SELECT, gameObject);
                options[_optionSelected].Set(false);
            }
        );

        MainMenu.Instance.ForceInverseNavigation
        (
            _weGoDownFn: () => 
            {
                if ( _optionSelected == 0 )
                    return;
            
                int prevSelected = _optionSelected--;
                options[prevSelected].options[prevSelected].Select(false, _contentXfm);
                _optionSelected = Mathf.Clamp(_optionSelected, 0, options.Length-1);
                options[_optionSelected].options[_optionSelected].Select(true, _contentXfm);
                SetSelectedCarat(_optionSelected);
                UpdateScrollViewPosition(options[_optionSelected].options[_optionSelected].rectXfm);
            },
            _undoWeGoUpFn: () => 
            {
                if ( _optionSelected == options.Length - 1 )
                    return;
            
                int prevSelected = _optionSelected;
                options[prevSelected].options[prevSelected].Select(false, _contentXfm);
                _optionSelected++;
                _optionSelected = Mathf.Clamp(_optionSelected, 0, options.Length-1);
                options[_optionSelected].options[_optionSelected].Select(true, _contentXfm);
                SetSelectedCarat(_optionSelected);
                UpdateScrollViewPosition(options[_optionSelected].options[_optionSelected].rectXfm);
            }
        );
    }

    public void RefreshLayout( SettingsMenu.GameSetting[] settings )
    {
        options = settings;
        
        LayoutAnimator copyAnimator = _mainCG.GetComponent<LayoutAnimator>();
        GameObject copyObject = new GameObject();
        copyObject.transform.SetParent(_contentXfm, false);
        copyObject.name = _contentXfm.name;
        LayoutAnimator layoutAnimator = copyObject.AddComponent<LayoutAnimator>();
        layoutAnimator.dependentLayouts = copyAnimator.dependentLayouts;
        copyAnimator.dependentLayouts = null;
        layoutAnimator.myLayout = layoutAnimator.transform.gameObject;
        layoutAnimator.animSpeed = copyAnimator.animSpeed;
        layoutAnimator.collapseOnAwake = copyAnimator.collapseOnAwake;
        RectTransform copyXfm = copyObject.GetComponent<RectTransform>();
        Destroy( copyAnimator );
        
        VerticalLayoutGroup copyLayoutGroup = copyObject.AddComponent<VerticalLayoutGroup>();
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
            var assCombo = setting.options[0].assComboSelector;
            var prefabCombo = Instantiate(assCombo, copyXfm);
            RectTransform assDescXfm = null;
            
            foreach ( RectTransform xfm in prefabCombo.transform )
            {
                if (xfm.name == "GAME_SETTING_DESCRIPTION_TEXT")
                    assDescXfm = xfm;
            }

            TextMeshProUGUI settingText = assDescXfm.GetComponent<TextMeshProUGUI>();
            settingText.text = setting.title;
            
            int longestChoiceIndex = 0;

            if ( setting.options.Length > 1 )
            {
                for (int j = 0; j < setting.options.Length; j++)
                {
                    if (setting.options[j].description.Length > setting.options[longestChoiceIndex].description.Length)
                        longestChoiceIndex = j;
                }

                SelectableOptionComboSlider.GameSetting gameSetting = new SelectableOptionComboSlider.GameSetting();
                gameSetting.options = setting.options;
                var choice = Instantiate(assCombo, copyXfm);

                TextMeshProUGUI choiceText = choice.descriptionText;
                choiceText.text = setting.options[longestChoiceIndex].description;
                choice.setupSettings( gameSetting, i, Mathf.CeilToInt(stepOffset*choice.numOptions), stepSize, isMK );

                Sprite upSprite = assCombo.upButton.image.sprite;
                Sprite downSprite = assCombo.downButton.image.sprite;
                Sprite leftSprite = assCombo.leftButton.image.sprite;
                Sprite rightSprite = assCombo.rightButton.image.sprite;
                Color comboDecalColor = assCombo.comboDecalColor;

                void LocalInitComboUI(SelectableOptionComboSlider combo)
                {
                    combo.upButton.image.sprite = upSprite;
                    combo.downButton.image.sprite = downSprite;
                    combo.leftButton.image.sprite = leftSprite;
                    combo.rightButton.image.sprite = rightSprite;
                    combo.comboDecal.color = comboDecalColor;
                    combo.transform.position = assCombo.transform.position;
                    combo.SetValueSilent();
                }

                LocalInitComboUI(choice);

                GameObject newObject = new GameObject();
                HorizontalLayoutGroup assComboHorizontalLayout = newObject.AddComponent<HorizontalLayoutGroup>();

                assComboHorizontalLayout.transform.SetParent(copyXfm);
            }
        }
    }

    public void RefreshScrolling()
    {
        if ( scrollRect == null )
            return;
        
        const float clamp = 1;
        float scrollHeight = (scrollViewport.rect.size.y/options[_optionSelected].options[_optionSelected].rectXfm.rect.height)-1;
        scrollHeight = Mathf.Floor(scrollHeight);
        scrollbar.numberOfSteps = Mathf.RoundToInt(scrollHeight) + 1;
        scrollbar.size = ((1f / clamp) / ((1f / scrollHeight)));
        scrollbar.value = 1f / (scrollHeight / _optionSelected);
    }

    public void RefreshText()
    {
        _tabText.text = tabTitle;
        
        for ( int i = 0; i < options.Length; i++ )
        {
            options[i].RefreshLayout();
        }
    }

    public void SetFirstSelected()
    {
        options[_optionSelected].options[_optionSelected].Select(true, _contentXfm);
    
        SetSelectedCarat(0);
    }

    public void SetSelectedCarat(int index)
    {
        if ( index < 0 )
            return;

        index = Mathf.Clamp(index, 0, options.Length-1);
        
        for ( int i = 0; i < options.Length; i++ )
        {
            if ( i == index )
                continue;
            
            options[i].Set(false);
        }
        
        options[index].Set(true);
    }

    public void UpdateScrollViewPosition(RectTransform selectedRect)
    {
        if ( scrollRect == null )
            return;
        
        float pos = (selectedRect.rect.y * -1);
        pos = Mathf.Clamp(pos, 0, pos);
        _contentXfm.localPosition = new Vector2(_contentXfm.localPosition.x, pos);
        
        int scrollHeight = _optionSelected + 1;
        scrollHeight = Mathf.Clamp(scrollHeight, 0, 1000);
        scrollRect.normalizedPosition = new Vector2( 0, 1-(  (1f / options.Length) * scrollHeight ) );
    }

    public void ForceLayoutUpdateFromScrollbar()
    {
        if ( scrollbar == null )
            return;
        
        Vector2 contentSize = _contentXfm.sizeDelta;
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
        options[_optionSelected].options[_optionSelected].lockSettingsSliders[_optionSelected] = false;
    }
}
