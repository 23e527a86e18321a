/*
 * Computes first-person arms sway from a fixed-step simulation: each fixed step advances a
 * smoothed vertical displacement toward targetDisplacement and derives rotation speeds from how
 * far the pitch and yaw pivots turned, and each frame UpdateInterpolation turns the change in
 * displacement into a clamped local height offset. OnEnable must run first so the baseline height
 * and pivot angles are captured.
 */
using UnityEngine;


public class FirstPersonArmsSpring : MonoBehaviour
{
    [SerializeField] public float springConstant, dampingConstant, translationSpringScaling, maxOffset;
    [SerializeField] public float gravity;
    [SerializeField] public float smoothTime;

    [Space(10)]

    [SerializeField] public Transform yawPivot, pitchPivot;
    [SerializeField] public float rotationalSmoothTime;
    [SerializeField] public float rotationalSpringConstant, rotationalDampingConstant, rotationalSpringScaling;
    [SerializeField] public Vector2 maxRotOffset;

    public float lastFixedDisplacement, nextFixedDisplacement, lastSimHeight;
    public Vector2 nextFixedEulerRot, lastFixedEulerRot;
    public Vector3 lastSimRotation;
    public float currentFixedTime, previousFixedTime;
    public float lastVelocity;
    public Vector3 lastRotSpeed;
    public bool hasCalledUpdate;

    public float camHeightOffset;
    public float targetDisplacement, smoothVelocity;
    public float lastYaw, lastPitch, yawVelocity, pitchVelocity;
    public void OnEnable()
    {
        // Baseline local height that every offset in UpdateInterpolation is measured and clamped
        // against.
        camHeightOffset = transform.localPosition.y;
        lastPitch = pitchPivot.transform.rotation.eulerAngles.x;
        lastYaw = yawPivot.transform.rotation.eulerAngles.y;
        lastRotSpeed = Vector3.zero;
    }

    public void Slam()
    {
        
    }
    public void FixedUpdateSpring()
    {
        hasCalledUpdate = false;
        FixedUpdateTranslationalSpring();
        FixedUpdateRotationalSpring();
    }


    public void FixedUpdateTranslationalSpring()
    {
        previousFixedTime = currentFixedTime;
        currentFixedTime = Time.time;
        lastFixedDisplacement = nextFixedDisplacement;
        float simHeight = Mathf.SmoothDamp(lastFixedDisplacement, targetDisplacement, ref smoothVelocity, smoothTime);
        float vel = (simHeight - lastFixedDisplacement);
        // Per-second velocity, negated and scaled: rising from 0 to 0.1 in one 0.02 s step with
        // scaling 1 gives -5.
        lastVelocity = -(vel / Time.fixedDeltaTime) * translationSpringScaling;
        nextFixedDisplacement = simHeight;
    }
    public void FixedUpdateRotationalSpring()
    {
        lastFixedEulerRot = nextFixedEulerRot;
        nextFixedEulerRot = new Vector2(pitchPivot.transform.rotation.eulerAngles.x, yawPivot.transform.rotation.eulerAngles.y);
        // The 0.1 in both vectors cancels, so x holds the pitch change per second and z the yaw
        // change per second.
        Vector3 rotSpeed = (new Vector3(nextFixedEulerRot.x, 0.1f, nextFixedEulerRot.y) - new Vector3(lastFixedEulerRot.x, 0.1f, lastFixedEulerRot.y))
                            / Time.fixedDeltaTime;
        lastRotSpeed = rotSpeed;
        // The Vector2 rotations widen to Vector3 with z 0, and the result moves from the new
        // angles toward the old ones by at most 10.
        lastSimRotation = Vector3.MoveTowards(nextFixedEulerRot, lastFixedEulerRot, 10f);

        float smoothYaw = Mathf.SmoothDampAngle(lastSimRotation.y, lastYaw, ref yawVelocity, rotationalSmoothTime);
        float smoothPitch = Mathf.SmoothDampAngle(lastSimRotation.x, lastPitch, ref pitchVelocity, rotationalSmoothTime);
        
        nextFixedEulerRot = new Vector2(-smoothPitch, smoothYaw) * rotationalSmoothTime + new Vector2(rotSpeed.x, rotSpeed.z) * rotationalSpringScaling;

        lastYaw = smoothYaw;
        lastPitch = smoothPitch;
    }
    
    public void UpdateInterpolation()
    {
        Vector3 localPosition = transform.localPosition;
        float xDifference = lastFixedDisplacement - nextFixedDisplacement;
        // The offset is capped at half of maxOffset when positive and clamped to maxOffset either
        // way: with baseline 1.6 and maxOffset 0.2, a difference of 0.3 gives 1.7 and a difference
        // of -0.5 gives 1.4.
        float yInput = Mathf.Clamp(camHeightOffset + Mathf.Min(maxOffset * 0.5f, xDifference), camHeightOffset - maxOffset, camHeightOffset + maxOffset);
        transform.localPosition = new Vector3(localPosition.x, yInput, localPosition.z);

    }

    public void InterpolateTranslation(float interpolationFactor)
    {
        
    }
    public void InterpolateRotation(float interpolationFactor)
    {

    }
}
