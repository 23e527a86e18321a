/*
 * Tests the settings flow end to end. Each test first wipes PlayerPrefs and starts a new game
 * through StartupTests. It then changes settings either on a hand-built SettingsMenu or on the
 * main-menu and pause-menu settings screens, reached by simulated key presses.
 * Settings.ResetDefaults followed by a fresh menu or a fresh start plays the part of a restart, so
 * the later assertions pass only if the changed values were stored and read back. Logged captures
 * console output, both to match the settings text printed when a screen opens and to check that no
 * exception text appears.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;

public class SettingsJobTests
{
    // The settings screen's view (its categories and setting widgets) is what the scene held; no code creates it yet.
    static SettingsMenu CreateSettingsMenu()
    {
        // Every component goes on this one GameObject, and the widgets made by Setting are
        // parented under it, so destroying it removes them too.
        var go = new GameObject("SettingsMenu");
        var menu = go.AddComponent<SettingsMenu>();
        menu.tabs = new System.Collections.Generic.List<SettingsTab>();
        menu.controllerCGs = new System.Collections.Generic.List<CanvasGroup>();
        menu.mouseSpecificGOs = new System.Collections.Generic.List<GameObject>();
        menu.exitSelectionCG = go.AddComponent<CanvasGroup>();
        // Only three settings in two categories are wired up: Fov and Sprint under Gameplay,
        // Volume_Music under Audio. These are the keys the first test reads through
        // settingsLookup.
        menu.settingCategories = new[]
        {
            new SettingsMenu.GameSettingCategory { category = SettingsMenu.SettingsCategory.Gameplay, settings = new[] { Setting(go, SettingsOptions.Fov, SettingsMenu.SettingsCategory.Gameplay), Setting(go, SettingsOptions.Sprint, SettingsMenu.SettingsCategory.Gameplay) } },
            new SettingsMenu.GameSettingCategory { category = SettingsMenu.SettingsCategory.Audio, settings = new[] { Setting(go, SettingsOptions.Volume_Music, SettingsMenu.SettingsCategory.Audio) } },
        };
        // One engine frame runs after the fields are filled in, so the menu's first-frame work
        // sees the categories above; settingsLookup is read straight after this returns.
        EngineLoop.RunFrame();
        return menu;
    }

    /// <summary>
    /// Builds the widget for one option under parent and returns a GameSetting tying option,
    /// category and widget together.
    /// </summary>
    static SettingsMenu.GameSetting Setting(GameObject parent, SettingsOptions option, SettingsMenu.SettingsCategory category)
    {
        var ui = new GameObject(option.ToString()).AddComponent<GameSettingUI>();
        ui.transform.SetParent(parent.transform);
        // Sprint is the only option given a ToggleUI, with an Active child object; every other
        // option gets a SliderUI.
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
        // Deleting PlayerPrefs makes the run start from defaults whatever earlier tests stored;
        // the 65 for Volume_Music is that default.
        PlayerPrefs.DeleteAll();
        StartupTests.StartNewGameFromTheMainMenu();
        var menu = CreateSettingsMenu();
        var settings = Settings.instance;
        Assert.Equal(65f, settings.floatSettings[SettingsOptions.Volume_Music].value);

        // Values are changed through the widgets' own handlers rather than on Settings, so the
        // path from UI to stored value is covered.
        menu.settingsLookup[SettingsOptions.Fov].UI.slider.OnValueChange(90f);
        menu.settingsLookup[SettingsOptions.Sprint].UI.toggle.Toggle();
        menu.settingsLookup[SettingsOptions.Volume_Music].UI.slider.OnValueChange(20f);
        // Resolutions is set directly, and after the restart it reads 1920x1080, not this text.
        settings.stringSettings[SettingsOptions.Resolutions].value = "Resolution: widexhigh";
        // The menu is closed before the reset, so the values asserted afterwards must have been
        // stored by then.
        menu.Close();

        Object.Destroy(menu.gameObject);
        // ResetDefaults clears the in-memory values, shown by Fov reading 0 again, so what is read
        // after the next CreateSettingsMenu came from storage.
        Settings.ResetDefaults();
        Assert.Equal(0f, Settings.instance.floatSettings[SettingsOptions.Fov].value);
        CreateSettingsMenu();

        Assert.Equal(90f, Settings.instance.floatSettings[SettingsOptions.Fov].value);
        Assert.True(Settings.instance.boolSettings[SettingsOptions.Sprint].value);
        Assert.Equal(20f, Settings.instance.floatSettings[SettingsOptions.Volume_Music].value);
        Assert.Equal("Resolution: 1920x1080", Settings.instance.stringSettings[SettingsOptions.Resolutions].value);
    }

    /// <summary>
    /// Queues one key and runs frames, 3 by default, so the press is read and its effects settle;
    /// the pause-menu Escape passes 10.
    /// </summary>
    static void Press(string key, int frames = 3)
    {
        InputQueue.Press(key);
        for (int frame = 0; frame < frames; frame++) EngineLoop.RunFrame();
    }

    static string OpenTheMainMenuSettings()
    {
        Press("F1");
        // Waits up to 600 frames (ten seconds at 60 per second) for the main menu to exist, then
        // 30 more for it to finish opening.
        for (int frame = 0; frame < 60 * 10 && MainMenuUI._instance == null; frame++) EngineLoop.RunFrame();
        for (int frame = 0; frame < 30; frame++) EngineLoop.RunFrame();
        var menu = MainMenuUI.instance;
        // Presses DownArrow at most once per menu entry until Settings is selected, so the loop
        // ends even if it is never reached; the hasFocus check catches that case.
        for (int i = 0; i < menu.menuSelections.Length && menu.menuSelectionIndex != MainMenuUI.MainMenuOptions.Settings; i++) Press("DownArrow");
        // Only the Return press is logged, so the returned text is what the settings screen
        // printed on opening.
        var text = Logged(() => Press("Return"));
        Assert.True(menu.settingsMenu.hasFocus);
        return text;
    }

    /// <summary>
    /// Redirects Console.Out to a StringWriter while action runs and returns everything written;
    /// the finally restores the previous writer even if action throws.
    /// </summary>
    static string Logged(System.Action action)
    {
        var log = new StringWriter();
        var stdout = System.Console.Out;
        System.Console.SetOut(log);
        try { action(); }
        finally { System.Console.SetOut(stdout); }
        return log.ToString();
    }

    /// <summary>
    /// Reads the text shown on the closed dropdown from its child named Value.
    /// </summary>
    static string Face(DropdownUI dropdown) => dropdown.transform.Find("Value").GetComponent<TMPro.TextMeshProUGUI>().text;

    /// <summary>
    /// Opens the dropdown through its Button, then sends a left click to the option at that index,
    /// as a mouse would.
    /// </summary>
    static void Pick(DropdownUI dropdown, int option)
    {
        dropdown.GetComponent<Button>().onClick.Invoke();
        dropdown.options[option].OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
    }

    [Fact]
    public void TheSettingsScreensShowTheKeptSettingsAndTheFrameRatePickedSurvivesARestart()
    {
        PlayerPrefs.DeleteAll();
        StartupTests.StartNewGameFromTheMainMenu();
        // A targetFrameRate of -1 is the engine default, checked before any setting is applied.
        Assert.Equal(-1, Application.targetFrameRate);
        Assert.Contains("Gameplay: Sprint False, Fov 0", OpenTheMainMenuSettings());
        var lookup = MainMenuUI.instance.settingsMenu.settingsLookup;
        // This time the underlying Button and Slider events are invoked, one level below the
        // handler calls of the first test.
        lookup[SettingsOptions.Sprint].UI.toggle.toggle.onClick.Invoke();
        lookup[SettingsOptions.Fov].UI.slider.slider.onValueChanged.Invoke(90f);
        var dropdown = lookup[SettingsOptions.FramerateLimiter].UI.dropdown;
        // Two clicks on the dropdown's button open and then close its option list.
        dropdown.GetComponent<Button>().onClick.Invoke();
        Assert.True(dropdown.ShowingOptions);
        dropdown.GetComponent<Button>().onClick.Invoke();
        Assert.False(dropdown.ShowingOptions);
        // Option 1 shows System Native and keeps -1; option 3 shows 60FPS and sets 60, and picking
        // closes the list, while option 0 reads Unlimited.
        Pick(dropdown, 1);
        Assert.Equal(("System Native", -1), (Face(dropdown), Application.targetFrameRate));
        Pick(dropdown, 3);
        Assert.False(dropdown.ShowingOptions);
        Assert.Equal("60FPS", Settings.instance.stringSettings[SettingsOptions.FramerateLimiter].value);
        Assert.Equal(("60FPS", "Unlimited", 60), (Face(dropdown), dropdown.options[0].text.text, Application.targetFrameRate));
        Press("Escape");

        // The settings and the frame rate are both reset, so the 60 asserted after the new start
        // must come from the stored setting being applied at startup.
        Settings.ResetDefaults();
        Application.targetFrameRate = -1;
        StartupTests.StartNewGameFromTheMainMenu();
        Assert.Equal(60, Application.targetFrameRate);
        // The full text the settings screen prints with the values chosen above; the other entries
        // show their defaults.
        const string kept = "Gameplay: Sprint True, Fov 90; Audio: Volume_Master 70, Volume_Music 65; Video: VSync False, FramerateLimiter 60FPS";
        Assert.Contains(kept, OpenTheMainMenuSettings());
        lookup = MainMenuUI.instance.settingsMenu.settingsLookup;
        dropdown = lookup[SettingsOptions.FramerateLimiter].UI.dropdown;
        Assert.Equal(("60FPS", "Unlimited", 60), (Face(dropdown), dropdown.options[0].text.text, Application.targetFrameRate));
        Assert.True(lookup[SettingsOptions.Sprint].UI.toggle.currentState);
        Assert.Equal(90f, lookup[SettingsOptions.Fov].UI.slider.currentValue);
        // curSelection 3 ties the restored dropdown to the 60FPS option picked earlier.
        Assert.Equal(3, dropdown.curSelection);
        // Sprint is turned off here, and the third start expects Sprint False, so this change is
        // stored too.
        lookup[SettingsOptions.Sprint].UI.toggle.toggle.onClick.Invoke();
        Assert.False(Settings.instance.boolSettings[SettingsOptions.Sprint].value);
        Press("Escape");

        // The third start opens settings from the in-game pause menu instead of the main menu.
        Settings.ResetDefaults();
        StartupTests.StartNewGameFromTheMainMenu();
        var ui = UIManager.instance;
        var pause = ui.pauseMenu;
        Press("Escape");
        for (int i = 0; i < 8 && pause.menuSelectionIndex != (int)PauseMenu.PauseMenuOptions.Settings; i++) Press("DownArrow");
        Assert.Contains(kept.Replace("Sprint True", "Sprint False"), Logged(() => Press("Return")));
        Assert.True(pause.settingsMenu.hasFocus);
        // A DownArrow while the settings screen has focus must leave the pause menu's selection
        // where it is.
        Press("DownArrow");
        Assert.Equal((int)PauseMenu.PauseMenuOptions.Settings, pause.menuSelectionIndex);
        dropdown = pause.settingsMenu.settingsLookup[SettingsOptions.FramerateLimiter].UI.dropdown;
        Assert.Equal("60FPS", Face(dropdown));
        // Option 2 applies 30 at once, yet PlayerPrefs still holds 60FPS until the screen is left;
        // after Escape it holds 30FPS.
        Pick(dropdown, 2);
        Assert.Equal(("30FPS", 30), (Face(dropdown), Application.targetFrameRate));
        Assert.Equal("60FPS", PlayerPrefs.GetString("FramerateLimiter_string"));
        // The first Escape, given 10 frames and no exception in its log, closes only the settings
        // screen and leaves the pause menu open.
        Assert.DoesNotContain("Exception", Logged(() => Press("Escape", 10)));
        Assert.True(ui.pauseMenuOpen && pause.isOpen);
        Assert.False(pause.subMenuOpen || pause.settingsMenu.hasFocus);
        Assert.Equal("30FPS", PlayerPrefs.GetString("FramerateLimiter_string"));
        // A second Escape closes the pause menu itself, leaving no menu open.
        Press("Escape");
        Assert.False(pause.isOpen);
        Assert.False(ui.hasOpenMenu);
    }
}
