/*
 * Represents one settings-menu row wrapping a toggle, slider or dropdown, chosen by settingType.
 * An owner registers a typed callback, and the row's change handlers forward new values to it
 * tagged with the row's setting field. Rows also grey out, highlight, reset to defaults, and
 * refresh their localized label and value.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;
using static SettingsOptions;
using UnityEngine.EventSystems;

public class GameSettingUI : MonoBehaviour
{
    public enum SettingType { None, Toggle, Slider, Dropdown}

    [SerializeField]
    public CanvasGroup selectionCG;

    public SettingType settingType = SettingType.None;
    [ShowIf("IsSlider")]
    public SliderUI slider;
    [ShowIf("IsToggle")]
    public ToggleUI toggle;
    [ShowIf("IsDropdown")]
    public DropdownUI dropdown;
    public TextMeshProUGUI label;
    public RectTransform xfm;
    public CanvasGroup canvasGroup;
    public Image grayOverlay;
    public CanvasGroup hintTextCG;

    public Action<SettingsOptions, bool> onToggleChangeCB;
    public Action<SettingsOptions, float> onSliderChangeCB;
    public Action<SettingsOptions, string> onDropdownChangeCB;

    public SettingsOptions setting;
    public string playerPrefsKey;
    public bool dirtyable;
    public bool dirty;

    /// <summary>
    /// These properties back the ShowIf attributes, so the inspector shows only the control field
    /// that matches settingType.
    /// </summary>
    public bool IsSlider {get {return settingType == SettingType.Slider;}}
    public bool IsToggle {get {return settingType == SettingType.Toggle;}}
    public bool IsDropdown {get {return settingType == SettingType.Dropdown;}}

    // // // // // // // // // // // // // // // // // // // // // // // // // // // 
    // Init
    
    public void Init(string prefsKey)
    {
        playerPrefsKey = prefsKey;
    }

    // // // // // // // // // // // // // // // // // // // // // // // // // // // 
    // Register
  	
    public void Register
    (
        SettingsOptions settingOption,
        Action<SettingsOptions, bool> onChangeCB
    )
    {
        // The settingOption argument is not kept, since the handlers report the setting field
        // instead. Each overload fills only its own callback slot.
        onToggleChangeCB = onChangeCB;
    }
    
    public void Register
    (
        SettingsOptions settingOption,
        Action<SettingsOptions, float> onChangeCB
    )
    {
        onSliderChangeCB = onChangeCB;
    }
    
    public void Register
    (
        SettingsOptions settingOption,
        Action<SettingsOptions, string> onChangeCB
    )
    {
        onDropdownChangeCB = onChangeCB;
    }

    // // // // // // // // // // // // // // // // // // // // // // // // // // // 
    // Updating Setting Value

    public void OnToggleChange(bool newValue) 
    {
        // The matching Register overload must run first, because invoking a null delegate throws
        // NullReferenceException.
        onToggleChangeCB(setting, newValue);
    }

    public void OnSliderChange(float newValue) 
    {
        onSliderChangeCB(setting, newValue);
    }
  	
    public void OnDropDownChange(string newValue) 
    {
        onDropdownChangeCB(setting, newValue);
    }

    // // // // // // // // // // // // // // // // // // // // // // // // // // // 
    // UI Changes
  	
    public void SetGreyedOut(bool isGreyedOut)
    {
        grayOverlay.gameObject.SetActive(isGreyedOut);
    }
  	
    public void SetSelected(bool isSelected)
    {
        selectionCG.alpha = isSelected ? 1.0f : 0.0f;
    }

    // // // // // // // // // // // // // // // // // // // // // // // // // // // 
    // New Value Setting

    public void RefreshValueFromPlayerPrefs()
    {
        // custom updating examples here
        if (playerPrefsKey.Equals(PPKeys.SETTING_PLAYER_NAME))
        {
          // Only the player-name key is read back. DropdownUI.Set also raises the dropdown's
          // OnSelection.
          dropdown.Set(PlayerPrefs.GetString(playerPrefsKey));
        }
    }

    public void ResetSetting()
    {
        if (IsToggle) toggle.Set(false);
        if (IsSlider) slider.Set(0);
        // The defaults are false, 0 and the first dropdown entry. dirty becomes true only for rows
        // marked dirtyable.
        if (IsDropdown) dropdown.Set(dropdown.listEntries[0]);
        dirty = dirtyable;
    }

    public void RefreshText()
    {
        TextMeshProUGUI text = label.GetComponentInChildren<TextMeshProUGUI>();
        // These four settings keep their existing label. Every other setting's label is replaced
        // with the localized term for its enum name, but only once a LocalizationInit in the scene
        // reports that it has completed.
        switch (setting)
        {
            case SettingsOptions.ControlMenuToggle:
            case SettingsOptions.ChangeMenu:
            case SettingsOptions.Matchmaking:
            case SettingsOptions.TimedRace:
                /* no code */
                break;
            default:
                if(FindObjectOfType<LocalizationInit>() is LocalizationInit localizationInit
                    && localizationInit.HasBeenCompleted)
                {
                  text.SetText(LocalizationCatalog.GetTerm(setting.ToString()));
                }
                break;
        }

        // Dropdown rows also re-localize the value they show.
        if(dropdown)
            dropdown.RefreshText();
    }
}
