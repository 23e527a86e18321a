/*
 * Animates a UI button each frame: it bounces the button's anchored position along a curve and
 * pulses a highlight CanvasGroup's alpha, and a serialized flag switches each effect on or off.
 * Awake records the rest position that both the bounce and the reset are measured from, so the
 * button must already be placed when Awake runs.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class ButtonAnimationController : MonoBehaviour
{
    [SerializeField] private RectTransform buttonXFM;

    [Header("Animated Highlight")]
    [SerializeField] bool animateHighlight;
    [SerializeField] private CanvasGroup highlightCG;
    [SerializeField] private AnimationCurve highlightCurve;
    [SerializeField] private float highlightSpeed;

    [Header("Button Animation")]
    [SerializeField] bool bounceButton;
    [SerializeField] private AnimationCurve bounceCurve;
    [SerializeField] private float bounceHeight;
    [SerializeField] private float bounceLength;

    Vector2 startPosn;

    float bounceTimer;
    float highlightTimer;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Awake()
    {
        startPosn = buttonXFM.anchoredPosition;
        highlightTimer = 0f;
        bounceTimer = 0f;
    }
    private void Update()
    {
        if (bounceButton)
        {
            // Unscaled time keeps the bounce running while the game is paused or slowed. The
            // modulo wraps the timer into [0, bounceLength): with a length of 2, a timer of 1.9
            // plus 0.2 becomes 0.1, and the curve is sampled at 0.05.
            bounceTimer = (bounceTimer + Time.unscaledDeltaTime) % bounceLength;
            float delta = bounceCurve.Evaluate(bounceTimer / bounceLength) * bounceHeight;
            buttonXFM.anchoredPosition = startPosn + new Vector2(0, delta);
        }
        else
        {
            // Turning the bounce off snaps the button back to rest, and the next bounce starts
            // from the beginning of the curve.
            bounceTimer = 0f;
            buttonXFM.anchoredPosition = startPosn;
        }

        if (animateHighlight)
        {
            // The highlight cycle is fixed at 3 units of speed-scaled time, so a highlightSpeed of
            // 1.5 finishes one pass of the curve in 2 seconds. The curve is sampled from 0 to 1.
            highlightTimer = (highlightTimer + Time.unscaledDeltaTime * highlightSpeed) % 3f;
            highlightCG.alpha = highlightCurve.Evaluate(highlightTimer / 3f);
        }
        else
        {
            highlightTimer = 0;
            highlightCG.alpha = 0;
        }
    }
}
