/*
 * Represents one compass marker: a world position, a name and up to three WaypointUI copies, with
 * an optional countdown. Init always fills the main copy, and fills the left and right clones only
 * for timed markers. While duration is positive, Update counts it down and counts timeElapsed up.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class CompassWaypoint : MonoBehaviour
{
    public string waypointName;

    public WaypointUI mainElement;
    public WaypointUI leftClone;
    public WaypointUI rightClone;

    public RectTransform rectTransform;

    public bool hasDuration;
    public float duration; // in seconds
    public float timeElapsed;

    public Vector3 position;
    public int waypointId
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => GetInstanceID();
    }
    public Vector3 direction
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => (position - HUD.instance.transform.position).normalized;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init(Vector3 position, string waypointName, Sprite sprite = null, bool hasDuration = false, float duration = 0)
    {
        this.position = position;
        this.waypointName = waypointName;
        this.hasDuration = hasDuration;
        this.duration = duration;

        mainElement.Set(waypointName, sprite);

        if (hasDuration == true)
        {
            leftClone.Set(waypointName, sprite);
            rightClone.Set(waypointName, sprite);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        // Counting stops once duration reaches zero or below; a small negative remainder is left
        // as it is.
        if (duration > 0)
        {
            duration -= Time.deltaTime;
            timeElapsed += Time.deltaTime;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetAlpha(float xPos)
    {
        // Wraps xPos into [0, 1350), so −100 becomes 1250, then maps the result onto 0 to 1.
        var wrappedCalc = Mathf.Repeat(1350f + xPos, 1350f);
        var key = Mathf.InverseLerp(0f, 1350f, wrappedCalc);

        // Gives six full sine periods across the 1350-unit span, so alpha runs between 0.2 and
        // 1.0; a key of 0 gives 0.6.
        return (0.4f * (1f + Mathf.Sin(key * (Mathf.PI * 12f)))) + 0.2f;
    }
}
