/*
 * Turns look input into first-person camera rotation and keeps the follow rigs and field of view
 * in step. Each frame UpdateInput scales the look vector by sensitivity and delta time and
 * subtracts it from the target rotation. FixedUpdateRefresh records fixed-step times and remaps
 * the rotation into the euler limits, and UpdateRotation blends previous and target rotation by
 * the fraction of the fixed step elapsed before writing the pivots. LateUpdateRefresh runs Init on
 * first use, then input, rotation and rigs in that order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class FirstPersonCameraController : MonoBehaviour
{
    [System.Serializable]
    public class CameraRotationSettings
    {
        [SerializeField] public float horizontalSensitivity;
        [SerializeField] public float verticalSensitivity;

        [Space(10)]
        public bool useInputSmoothing;
        public int numSmoothingFrames;

        [Space(10)]
        public bool useWeightedSmoothing;
        public float smoothInputWeight;

        [Space(10)]

        public bool useDeltaTime;
        [Space(10)]
        public int inputSamplingFrequency;
        public Vector2 sensitivity
        {
            get
            {
                return new Vector2(horizontalSensitivity, verticalSensitivity);
            }
        }
    }
    [SerializeField] public CameraRotationSettings mouseSettings;
    [SerializeField] public CameraRotationSettings joystickSettings;

    [Space(10)]
    [SerializeField] public float startYawAngle;
    [SerializeField] public float startPitchAngle;

    [Space(10)]
    [SerializeField] public float minPitchAngle, maxPitchAngle;
    [Space(10)]
    [SerializeField] public Camera cam;
    [SerializeField] public Transform pitchPivot;
    [SerializeField] public Transform yawPivot;
    public Transform camParent;

    [Space(10)]
    [SerializeField] public float fovKick;
    public Vector3 _camEulerRotation;
    public Vector3 previousEulerRotation;
    public float originalFOV;
    public bool hasInit;

    public Queue<Vector2> previousInputs;
    public Vector2 mostRecentLookInput, mostRecentRawInput;
    public CameraRotationSettings mostRecentSettings;
    /// <summary>
    /// UpdateInput and UpdateFOVKick read sensitivity and sampling count from here.
    /// </summary>
    public CameraRotationSettings currentSettings
    {
        get
        {
            return mostRecentSettings;
        }
    }
    public InputActionReference lookControls;

    public Vector2 lookInput;

    [Space(10)]
    [SerializeField] public FirstPersonArmsSpring armsSpring;
    [SerializeField] public CameraRig camRig, mapCamRig;

    public Camera[] fovChildren;
    public Camera[] firstPersonFovChildren;
    public Vector3 camEulerRotation
    {
        get
        {
            return _camEulerRotation;
        }
    }
    public void Init()
    {
        hasInit = true;
        if (previousInputs == null)
        {
            previousInputs = new Queue<Vector2>();
        }
        UpdateInput();
        SlamToEulerRotation();
        // Runs after the pivots are placed so the arms spring captures the new pitch and yaw as
        // its baseline.
        armsSpring.OnEnable();
        
    }
    public Vector3 targetEulerRotation;
    public Vector3 eulerMinValues;
    public Vector3 eulerMaxValues;
    public void RefreshFov()
    {
        SetFov(GameSettings.instance.fov);
    }
    public void SetFov(float fov)
    {
        for(int i = 0; i < fovChildren.Length; i++)
        {
            fovChildren[i].fieldOfView = fov;
        }
    }
    public void SetFirstPersonFov(float fov)
    {
        for (int i = 0; i < firstPersonFovChildren.Length; i++)
        {
            firstPersonFovChildren[i].fieldOfView = fov;
        }
    }
    
    public void SnapToAxes()
    {
        // Pitch is clamped to ±90 and yaw wrapped into [-180, 180): a yaw of 190 becomes
        // Repeat(370, 360) - 180 = -170.
        _camEulerRotation = new Vector3(
            Mathf.Clamp(_camEulerRotation.x, -90f, 90f),
            Mathf.Repeat(_camEulerRotation.y + 180f, 360f) - 180f,
            _camEulerRotation.z
        );
    }

    public Vector2 lastMousePosition;

    [System.NonSerialized]
    public bool lockToSingleAxisMotion;
    public void LateUpdateRefresh()
    {
        if (!hasInit)
        {
            Init();
        }
        UpdateInput();
        UpdateLockState();
        UpdateRotation();
        // ForceUpdate then applies the FOV kick and moves both rigs; the closing SnapToPos puts
        // the map rig exactly on its target, overriding its smoothed step.
        ForceUpdate();
        mapCamRig.SnapToPos();
    }
    public void ForceUpdate()
    {
        UpdateRotation();
        UpdateFOVKick();
        camRig.UpdatePos();
        // The map rig only moves while the player's map camera is active in the hierarchy.
        if (Player.instance.mapCam.gameObject.activeInHierarchy)
        {
            mapCamRig.UpdatePos();
        }
    }
    public void UpdateRotation()
    {
        // Same fixed-step fraction as in CameraRig, with Mathf.Lerp clamping it to 0..1.
        float interpolationFactor = (Time.time - currentFixedTime) / (currentFixedTime - previousFixedTime);
        _camEulerRotation.x = Mathf.Lerp(previousEulerRotation.x, targetEulerRotation.x, interpolationFactor);
        _camEulerRotation.y = Mathf.Lerp(previousEulerRotation.y, targetEulerRotation.y, interpolationFactor);
        SnapToAxes();
        // Pitch is negated when written and the pitch pivot keeps the yaw pivot's current yaw; the
        // yaw pivot is then written from the pitch pivot's resulting pitch, so these two lines
        // depend on their order.
        pitchPivot.rotation = Quaternion.Euler(-_camEulerRotation.x, yawPivot.transform.rotation.eulerAngles.y, 0f);
        yawPivot.rotation = Quaternion.Euler(pitchPivot.transform.rotation.eulerAngles.x, _camEulerRotation.y, 0f);
    }
    public float previousFixedTime, currentFixedTime;
    public void FixedUpdateRefresh()
    {
        previousFixedTime = currentFixedTime;
        currentFixedTime = Time.time;

        targetEulerRotation = camEulerRotation;
        // x is used directly as the Lerp factor and y is shifted from -1..1 to 0..1, so with y
        // limits -180 and 180 a y of 0 gives 0; Mathf.Lerp clamps factors outside 0..1 to the
        // limits.
        targetEulerRotation = new Vector3(Mathf.Lerp(eulerMinValues.x, eulerMaxValues.x, (targetEulerRotation.x)), Mathf.Lerp(eulerMinValues.y, eulerMaxValues.y, (targetEulerRotation.y + 1) * 0.5f), 0f);
        if (Player.instance.mapCam.gameObject.activeInHierarchy)
        {
            mapCamRig.FixedUpdatePos();
        }
    }
    public void SlamToEulerRotation()
    {
        pitchPivot.rotation = Quaternion.Euler(-_camEulerRotation.x, yawPivot.transform.rotation.eulerAngles.y, 0f);
        yawPivot.rotation = Quaternion.Euler(pitchPivot.transform.rotation.eulerAngles.x, _camEulerRotation.y, 0f);
        camRig.SnapToPos();
        // Records the current follow position as the map rig's latest fixed position before
        // snapping it there.
        mapCamRig.FixedUpdatePos();
        mapCamRig.SnapToPos();
    }
    public void SlamToEulerRotation(Vector3 newTargetEulerRotation)
    {
        targetEulerRotation = newTargetEulerRotation;
        targetEulerRotation = new Vector3(Mathf.Lerp(eulerMinValues.x, eulerMaxValues.x, (targetEulerRotation.x)), Mathf.Lerp(eulerMinValues.y, eulerMaxValues.y, (targetEulerRotation.y + 1) * 0.5f), 0f);

        SlamToEulerRotation();
    }
    
    public void UpdateLockState()
    {
    }
    public void UpdateFOVKick()
    {
        // The kick grows with the log of sensitivity: sensitivity (3, 4) has magnitude 5, ln 6 is
        // about 1.79, so fovKick 2 adds about 3.6 degrees to originalFOV.
        cam.fieldOfView = originalFOV + (Mathf.Log(currentSettings.sensitivity.magnitude + 1f) * fovKick);

    }
    public void UpdateFreeCameraMovement()
    {
    }

    #region Smoothing
    public Vector2[] m_SmoothLookBuffer;
    public int m_SmoothLookBufferIndex;
    public int m_SmoothLookBufferCount;

    #endregion

    public void UpdateInput()
    {
        lookInput = lookControls.action.ReadValue<Vector2>();

        // Vector2 times Vector2 scales per axis: input (10, 5), sensitivity (2, 1) and delta time
        // 0.01 give (0.2, 0.05).
        mostRecentLookInput = lookControls.action.ReadValue<Vector2>() * currentSettings.sensitivity * Time.deltaTime;
        previousInputs.Enqueue(mostRecentLookInput);
        if (previousInputs.Count > currentSettings.inputSamplingFrequency)
        {
            previousInputs.Dequeue();
        }
        previousEulerRotation = targetEulerRotation;
        // Vertical input lowers pitch and horizontal input lowers yaw, so the example above takes
        // 0.05 off pitch and 0.2 off yaw.
        targetEulerRotation -= new Vector3(mostRecentLookInput.y, mostRecentLookInput.x, 0f);

        SnapToAxes();
    }

}
