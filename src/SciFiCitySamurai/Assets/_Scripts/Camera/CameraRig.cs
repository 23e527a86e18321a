/*
 * Moves a rig toward a followed transform with smoothing that does not depend on frame rate: each
 * fixed step records the target's position, and each frame interpolates between the last two
 * recorded positions and SmoothDamps the rig toward that point.
 */
using UnityEngine;

public class CameraRig : MonoBehaviour
{
    public Transform followXfm;
    public float smoothTime;
    public Vector3 lastFixedUpdatePosition;
    public Vector3 nextFixedUpdatePosition;
    public Vector3 targetFixedUpdatePosition
    {
        get
        {
            // Time since the latest fixed step over the interval between the two recorded steps:
            // steps at 1.00 and 1.02 with Time.time 1.03 give 0.5, and Vector3.Lerp clamps
            // anything above 1.
            float interpolationFactor = (Time.time - currentFixedTime) / (currentFixedTime - previousFixedTime);
            return Vector3.Lerp(lastFixedUpdatePosition, nextFixedUpdatePosition, interpolationFactor);
        }
    }
    public float previousFixedTime, currentFixedTime;
    public float lastFixedFrameTimeStamp;
    public int numFixedFramesSinceRender;
    public void Start()
    {
        transform.position = followXfm.transform.position;
    }

    public Vector3 targetPosition, velocity;
    public void FixedUpdatePos()
    {
        previousFixedTime = currentFixedTime;
        currentFixedTime = Time.time;
        lastFixedUpdatePosition = nextFixedUpdatePosition;
        nextFixedUpdatePosition = followXfm.position;
        numFixedFramesSinceRender = 0;
    }

    public void SnapToPos()
    {
        // Jumps straight to the target; the SmoothDamp velocity is left unchanged.
        targetPosition = followXfm.position;
        transform.position = targetPosition;
    }

    public void UpdatePos()
    {
        targetPosition = targetFixedUpdatePosition;
        transform.position = Vector3.SmoothDamp(
            transform.position, targetPosition, ref velocity, smoothTime
        );
        
    }

    public void Slam()
    {
        
    }
}
