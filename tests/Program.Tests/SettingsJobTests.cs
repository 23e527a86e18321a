using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

public class SettingsJobTests
{
    // The settings screen's view (its categories and setting widgets) is what the scene held; no code creates it yet.
    static SettingsMenu CreateSettingsMenu()
    {
        var go = new GameObject("SettingsMenu");
        var menu = go.AddComponent<SettingsMenu>();
        menu.tabs = new System.Collections.Generic.List<SettingsTab>();
        menu.controllerCGs = new System.Collections.Generic.List<CanvasGroup>();
        menu.mouseSpecificGOs = new System.Collections.Generic.List<GameObject>();
        menu.exitSelectionCG = go.AddComponent<CanvasGroup>();
        menu.settingCategories = new[]
        {
            new SettingsMenu.GameSettingCategory { category = SettingsMenu.SettingsCategory.Gameplay, settings = new[] { Setting(go, SettingsOptions.Fov, SettingsMenu.SettingsCategory.Gameplay), Setting(go, SettingsOptions.Sprint, SettingsMenu.SettingsCategory.Gameplay) } },
            new SettingsMenu.GameSettingCategory { category = SettingsMenu.SettingsCategory.Audio, settings = new[] { Setting(go, SettingsOptions.Volume_Music, SettingsMenu.SettingsCategory.Audio) } },
        };
        EngineLoop.RunFrame();
        return menu;
    }

    static SettingsMenu.GameSetting Setting(GameObject parent, SettingsOptions option, SettingsMenu.SettingsCategory category)
    {
        var ui = new GameObject(option.ToString()).AddComponent<GameSettingUI>();
        ui.transform.SetParent(parent.transform);
        if (option == SettingsOptions.Sprint)
        {
            ui.settingType = GameSettingUI.SettingType.Toggle;
            ui.toggle = ui.gameObject.AddComponent<ToggleUI>();
            ui.toggle.active = new GameObject("Active");
        }
        else
        {
            ui.settingType = GameSettingUI.SettingType.Slider;
            ui.slider = ui.gameObject.AddComponent<SliderUI>();
        }
        return new SettingsMenu.GameSetting { setting = option, category = category, UI = ui };
    }

    [Fact]
    public void SettingsChangedInTheMenuAreKeptAfterARestart()
    {
        PlayerPrefs.DeleteAll();
        StartupTests.StartNewGameFromTheMainMenu();
        var menu = CreateSettingsMenu();
        var settings = Settings.instance;
        Assert.Equal(65f, settings.floatSettings[SettingsOptions.Volume_Music].value);

        menu.settingsLookup[SettingsOptions.Fov].UI.slider.OnValueChange(90f);
        menu.settingsLookup[SettingsOptions.Sprint].UI.toggle.Toggle();
        menu.settingsLookup[SettingsOptions.Volume_Music].UI.slider.OnValueChange(20f);
        settings.stringSettings[SettingsOptions.Resolutions].value = "Resolution: widexhigh";
        menu.Close();

        Object.Destroy(menu.gameObject);
        Settings.ResetDefaults();
        Assert.Equal(0f, Settings.instance.floatSettings[SettingsOptions.Fov].value);
        CreateSettingsMenu();

        Assert.Equal(90f, Settings.instance.floatSettings[SettingsOptions.Fov].value);
        Assert.True(Settings.instance.boolSettings[SettingsOptions.Sprint].value);
        Assert.Equal(20f, Settings.instance.floatSettings[SettingsOptions.Volume_Music].value);
        Assert.Equal("Resolution: 1920x1080", Settings.instance.stringSettings[SettingsOptions.Resolutions].value);
    }
}
