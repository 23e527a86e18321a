using MachineAnimations;
using RootMotion.FinalIK;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Assert = Xunit.Assert;

public class MiscTests
{
    class TestAnim : BaseAnimData
    {
        public override void CheckIsValid() => isValid = true;
    }

    [Fact]
    public void AnimationCurveInterpolatesBetweenKeysAndClampsOutside()
    {
        var linear = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(2f, 2f, 1f, 1f));
        Assert.Equal(0.5f, linear.Evaluate(0.5f), 4);
        Assert.Equal(0f, linear.Evaluate(-1f));
        Assert.Equal(2f, linear.Evaluate(5f));

        var ease = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        Assert.Equal(0.5f, ease.Evaluate(0.5f), 4);
        Assert.Equal(0.15625f, ease.Evaluate(0.25f), 4);
    }

    [Fact]
    public void RandomIsRepeatableForASeedAndStaysInRange()
    {
        Random.InitState(42);
        float a = Random.Range(0f, 100f), b = Random.Range(0f, 100f);
        Random.InitState(42);
        Assert.Equal(a, Random.Range(0f, 100f));
        Assert.Equal(b, Random.Range(0f, 100f));
        Assert.NotEqual(a, b);

        EngineLoop.Reset();
        var shaker = new GameObject("Shaker").AddComponent<Shaker>();
        Assert.InRange(shaker.translationXSeedOffset, 0f, 100f);
        Assert.InRange(shaker.rotationZSeedOffset, 0f, 100f);
    }

    [Fact]
    public void RunCycleRampsUpWrapsAndWindsDown()
    {
        var anim = new TestAnim { cycleTime = 1f, transitionType = TransitionType.RampUp, rampUpDuration = 0.5f, windDownDuration = 0.25f };
        anim.CheckIsValid();
        int floatCount = 0, boolCount = 0;
        anim.SetupCounts(ref floatCount, ref boolCount);
        var floats = new float[floatCount];
        var bools = new bool[boolCount];
        anim.Reset(ref floats, ref bools);

        anim.UpdateCycles(0.25f, true, ref floats, ref bools);
        Assert.Equal(0.25f, floats[0], 4);
        Assert.Equal(0.5f, floats[1], 4);
        Assert.True(bools[0]);

        for (int i = 0; i < 4; i++) anim.UpdateCycles(0.25f, true, ref floats, ref bools);
        Assert.Equal(0.25f, floats[0], 4);
        Assert.Equal(1f, floats[1], 4);

        anim.UpdateCycles(0.125f, false, ref floats, ref bools);
        Assert.Equal(0.5f, floats[1], 4);
        Assert.False(bools[0]);

        anim.loop = LoopType.Once;
        anim.UpdateCycles(2f, true, ref floats, ref bools);
        Assert.Equal(1f, floats[0], 4);
    }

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

        Assert.Equal(4f, meter.currentAmount, 3);
        meter.Refill();
        Assert.Equal(1f, meter.fillAmount);
    }

    [Fact]
    public void CameraRigSmoothDampsTowardsItsTarget()
    {
        EngineLoop.Reset();
        var rig = new GameObject("Rig").AddComponent<CameraRig>();
        rig.smoothTime = 0.1f;
        rig.nextFixedUpdatePosition = rig.lastFixedUpdatePosition = new Vector3(10f, 0f, 0f);
        EngineLoop.RunFrame();

        rig.UpdatePos();
        float first = rig.transform.position.x;
        for (int i = 0; i < 120; i++) rig.UpdatePos();

        Assert.InRange(first, 0.01f, 5f);
        Assert.Equal(10f, rig.transform.position.x, 2);
    }

    [Fact]
    public void SystemMessagesFormatHighlightColoursAsHtml()
    {
        var info = new SystemMessageInfo();
        Assert.Equal("<color=#00FFFF>", info.GetTextHighlightColor());
        Assert.Equal("<color=#FF0000>", info.GetTextUrgentColor());
        Assert.Equal("4080BF", ColorUtility.ToHtmlStringRGB(new Color(0.25f, 0.5f, 0.75f)));
    }

    [Fact]
    public void NameInputFieldRefusesCharactersPastTheLimit()
    {
        EngineLoop.Reset();
        EventSystem.current = new GameObject("EventSystem").AddComponent<EventSystem>();
        var go = new GameObject("Name");
        go.SetActive(false);
        var field = go.AddComponent<NameInputField>();
        field.inputField = go.AddComponent<TMP_InputField>();
        field.characterLimitCG = go.AddComponent<CanvasGroup>();
        field.characterLimitText = go.AddComponent<TextMeshProUGUI>();
        field.characterLimit = 3;
        go.SetActive(true);
        EngineLoop.RunFrame();

        Assert.Equal('b', field.inputField.onValidateInput("a", 1, 'b'));
        Assert.Equal('\0', field.inputField.onValidateInput("abc", 3, 'd'));
        field.Name = "ab";
        Assert.Equal("2/3", field.characterLimitText.text);
        Assert.Equal(1f, field.characterLimitCG.alpha);
    }

    [Fact]
    public void PlayerIKSetsEffectorTargetsAndWeights()
    {
        EngineLoop.Reset();
        var go = new GameObject("Player");
        go.AddComponent<FullBodyBipedIK>();
        var ik = go.AddComponent<PlayerIK>();
        EngineLoop.RunFrame();
        var hand = new GameObject("Hand").transform;

        ik.SetEffector(hand, PlayerIK.Effector.LeftHand, 1f, 0f);

        Assert.True(ik.EffectorInUse(PlayerIK.Effector.LeftHand));
        Assert.True(ik.EffectorInUse(PlayerIK.Effector.LeftHand, hand));
        Assert.False(ik.EffectorInUse(PlayerIK.Effector.RightHand));
    }
}
