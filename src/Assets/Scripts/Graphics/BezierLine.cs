/*
 * Draws a cubic Bezier curve through a LineRenderer and resamples it every LateUpdate, in edit
 * mode as well. In edit mode a global editor toggle decides whether the line is shown, and the
 * texture can scroll over time.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

using Profiler = UnityEngine.Profiling.Profiler;

[RequireComponent(typeof(LineRenderer)), ExecuteInEditMode]
public class BezierLine : MonoBehaviour
{
    public LineRenderer lineRenderer;

    [Space(10)]
    public Transform target;
    public Transform targetInfluence;

    [Space(10)]
    public Transform source;
    public Transform sourceInfluence;

    public float lineResolution = 0.05f;

    [Space(10)]
    public bool useSinusoidalVariation = false;
    public bool scrollTexture = false;
    public float scrollSpeed = 0f;

    public Vector3[] _lineRendererPositionsCache;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LateUpdate()
    {
        // The segment count comes from the resolution: with 0.05, size is 20, and the loop writes
        // indices 0 to 19 for t = 0.05 up to 1.0.
        int size = (int)(1 / lineResolution);

        if (_lineRendererPositionsCache == null || _lineRendererPositionsCache.Length != (size + 1))
            _lineRendererPositionsCache = new Vector3[size + 1];

        for (int i = 1; i < size + 1; i++)
        {
            var t = i / (float)size;
            _lineRendererPositionsCache[i - 1] = GetBezierPosition(t);
            lineRenderer.SetPosition(i - 1, _lineRendererPositionsCache[i - 1]);
        }

        // The toggle only applies outside play mode; during play the renderer's enabled state is
        // left alone.
        if (EditorToggleManager.instance != null)
        {
            if (!Application.isPlaying)
            {
                if (EditorToggleManager.instance.showBezierCurveLinesInEditor)
                    lineRenderer.enabled = true;
                else
                    lineRenderer.enabled = false;
            }
        }

        // The V offset grows more negative over time, so the texture scrolls at scrollSpeed units
        // per second.
        if (scrollTexture)
            lineRenderer.material.SetTextureOffset("_MainTex", new Vector2(0.0f, -Time.time * scrollSpeed));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 GetBezierPosition(float t)
    {
        // By argument order, source is the start point and targetInfluence is the end point, with
        // sourceInfluence and target as the inner control points.
        return GetBezierPosition(t, source.transform.position, sourceInfluence.transform.position, target.transform.position, targetInfluence.transform.position);
    }

    /// <summary>
    /// Horner form of the cubic Bezier: t = 0 returns p1 and t = 1 returns p4, since every other
    /// coefficient sums to zero there.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Vector3 GetBezierPosition(float t, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
    {
        // Bezier formula
        return (((-p1 + 3 * p2 - 3 * p3 + p4) * t + (3 * p1 - 6 * p2 + 3 * p3)) * t + (-3 * p1 + 3 * p2)) * t + p1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TargetTransform(Transform newTarget)
    {
        // A null or destroyed transform is ignored, and the current target is kept.
        if (newTarget)
            this.target = newTarget;
    }
}
