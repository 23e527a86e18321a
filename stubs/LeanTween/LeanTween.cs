// Stand-in for LeanTween: tweens are animation, so a tween here keeps its settings and nothing is animated.
using UnityEngine;

public class LTDescr
{
    public CanvasGroup canvasGroup;
    public float to;
    public float time;
    public float delay;
    public bool useIgnoreTimeScale;

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setIgnoreTimeScale(bool useUnScaledTime)
    {
        useIgnoreTimeScale = useUnScaledTime;
        return this;
    }
}

public class LeanTween
{
    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        return new LTDescr { canvasGroup = canvasGroup, to = to, time = time };
    }
}
