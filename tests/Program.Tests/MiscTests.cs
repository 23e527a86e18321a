/*
 * Builds two UI components on bare GameObjects and drives them with EngineLoop frames: a meter
 * that drains over time and refills, and a name field that limits its length and shows a character
 * count.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Assert = Xunit.Assert;

public class MiscTests
{
    [Fact]
    public void PlayerMeterDrainsEachFrame()
    {
        EngineLoop.Reset();
        var go = new GameObject("Meter");
        var meter = go.AddComponent<PlayerMeter>();
        meter.ui = go.AddComponent<MeterUI>();
        meter.maxAmount = 10f;
        meter.depreciationSpeed = 6f;

        for (int i = 0; i < 60; i++) EngineLoop.RunFrame();

        // With maxAmount 10 and depreciationSpeed 6, the expected 4 after 60 frames is 10 − 6: one
        // full speed's worth of drain over the loop.
        Assert.Equal(4f, meter.currentAmount, 3);
        meter.Refill();
        Assert.Equal(1f, meter.fillAmount);
    }

    [Fact]
    public void NameInputFieldRefusesCharactersPastTheLimit()
    {
        EngineLoop.Reset();
        EventSystem.current = new GameObject("EventSystem").AddComponent<EventSystem>();
        var go = new GameObject("Name");
        // The object stays inactive while the references are set, so Unity defers the component's
        // Awake and OnEnable until SetActive(true), after every field is filled in.
        go.SetActive(false);
        var field = go.AddComponent<NameInputField>();
        field.inputField = go.AddComponent<TMP_InputField>();
        field.characterLimitCG = go.AddComponent<CanvasGroup>();
        field.characterLimitText = go.AddComponent<TextMeshProUGUI>();
        field.characterLimit = 3;
        go.SetActive(true);
        EngineLoop.RunFrame();

        Assert.Equal('b', field.inputField.onValidateInput("a", 1, 'b'));
        // onValidateInput returns '\0' to refuse a character: "abc" already fills the limit of 3.
        Assert.Equal('\0', field.inputField.onValidateInput("abc", 3, 'd'));
        field.Name = "ab";
        Assert.Equal("2/3", field.characterLimitText.text);
        Assert.Equal(1f, field.characterLimitCG.alpha);
    }
}
