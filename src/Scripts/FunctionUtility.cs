/*
 * Coroutines that jitter a camera's local position in X and Y, then restore it. CameraShake fades
 * the jitter out over about one second, and CameraSnapShake offsets the camera for a single frame.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class FunctionUtility
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerator CameraShake(float intensity, Camera camera)
    {
        var cameraTransform = camera.transform;
        var originalPosition = cameraTransform.localPosition;

        // time accumulates each frame's deltaTime, so the loop lasts about one second whatever the
        // frame rate.
        for (var time = 0f; time < 1f; time += Time.deltaTime)
        {
            // Strength falls linearly. For example, intensity 0.5 at time 0.4 gives offsets within
            // ±0.3.
            var strength = intensity * (1f - time);
            cameraTransform.localPosition = originalPosition + new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength), 0f);

            yield return null;
        }

        // Restoring the captured position removes the last random offset.
        cameraTransform.localPosition = originalPosition;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerator CameraSnapShake(float intensity, Camera camera)
    {
        var cameraTransform = camera.transform;
        var originalPosition = cameraTransform.localPosition;

        cameraTransform.localPosition = originalPosition + new Vector3(Random.Range(-intensity, intensity), Random.Range(-intensity, intensity), 0f);

        // Waits one frame so the offset is rendered before it is undone.
        yield return null;

        cameraTransform.localPosition = originalPosition;
    }
}
