/*
 * Drives an orbiting map camera that follows the first-person controller's target rotation and
 * adds a zoom level kept between 0 and 1. Nothing runs until the main controller has initialized;
 * after that Update clamps zoom and handles input each frame, and LateUpdate blends rotation and
 * zoom by the fixed-step fraction and applies the same rotation to both pivots. Start places the
 * pivots, then copies the main controller's target rotation one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapCameraController : MonoBehaviour
{
    [Space(10)]
    [SerializeField] public float mouseSensitivity, controllerSensitivity;

    [Space(10)]
    [SerializeField] public float startYawAngle;
    [SerializeField] public float startPitchAngle;
    [SerializeField] public float defaultPitchAngle;

    [Space(10)]
    [SerializeField] public float minPitchAngle, maxPitchAngle;

    [Space(10)]
    [SerializeField] public float minZoom, maxZoom;
    [SerializeField] public float zoomScrollWheelSpeed, zoomSpeed;

    [Space(10)]
    public Camera cam;
    [SerializeField] public FirstPersonCameraController mainController;
    [SerializeField] public Transform pitchPivot;
    [SerializeField] public Transform yawPivot;

    [Space(10)]
    [SerializeField] public bool smooth;
    [SerializeField] public float smoothTime, zoomSmoothTime;

    #region rotation

    public Vector2 currentRotationSpeed;
    public Vector3 currentEulerRotation;
    public float currentZoom;

    #endregion



    public Vector3 previousEulerRotation; ///for lerp
    public float previousZoom;

    public float currentFixedTime, previousFixedTime; ///for lerp
    public FirstPersonCameraController.CameraRotationSettings currentSettings
    {
        get
        {
            return mostRecentSettings;
        }
    }

    public void Start()
    {
        pitchPivot.rotation = Quaternion.Euler(currentEulerRotation.x, currentEulerRotation.y, 0f);
        yawPivot.rotation = Quaternion.Euler(currentEulerRotation.x, currentEulerRotation.y, 0f);
        StartCoroutine(DelayedCameraSet());
    }

    public IEnumerator DelayedCameraSet()
    {
        // Waiting one frame lets other objects' Start and first Update run before the main
        // controller's target rotation is copied.
        yield return null;
        currentEulerRotation = new Vector3(mainController.targetEulerRotation.x, mainController.targetEulerRotation.y);
        currentZoom = currentZoomAmount;
        UpdateTransform();
    }

    #region properties

    public float currentZoomAmount
    {
        get
        {
            // Zoom is interpolated on a log scale from maxZoom at 0 down to minZoom at 1: with 10
            // and 100, a zoom of 0.5 gives 100 / √10, about 31.6.
            float minLog = Mathf.Log(minZoom);
            float maxLog = Mathf.Log(maxZoom);

            return Mathf.Exp(maxLog - ((maxLog - minLog ) * (currentZoom)));
        }
    }

    #endregion

    #region looping

    public void Update()
    {
        ///dirty :(
        defaultPitchAngle = mainController.camEulerRotation.x;
        if (mainController.hasInit)
        {
            UpdateInput();
        }
    }
    public void LateUpdate()
    {
        if (!mainController.hasInit)
        {
            return;
        }
        UpdateTransform();
    }

    [ContextMenu("Refresh Shader Values")]
    public void UpdateShaderValues()
    {
        // The w component is 0; the ContextMenu entry lets this be run from the component's
        // inspector menu.
        Shader.SetGlobalVector("PlayerPosition", new Vector4(yawPivot.position.x, yawPivot.position.y, yawPivot.position.z, 0f));
    }

    /// <summary>
    /// Blends rotation from previousEulerRotation toward the main controller's target, and zoom
    /// toward the current zoom plus pending scroll, clamping the result back to 0..1.
    /// </summary>
    public void UpdateTransform()
    {
        ///rotation
        float interpolationFactor = (Time.time - currentFixedTime) / (currentFixedTime - previousFixedTime);
        currentEulerRotation.x = Mathf.Lerp(previousEulerRotation.x, mainController.targetEulerRotation.x, interpolationFactor);
        currentEulerRotation.y = Mathf.Lerp(previousEulerRotation.y, mainController.targetEulerRotation.y, interpolationFactor);
        ///zoom
        currentZoom = Mathf.Clamp(Mathf.Lerp(previousZoom, currentZoom + nextZoomScroll, interpolationFactor), 0f, 1f);

        // Unlike the first-person controller, both pivots get the full rotation and the pitch is
        // not negated.
        pitchPivot.rotation = Quaternion.Euler(currentEulerRotation.x, currentEulerRotation.y, 0f);
        yawPivot.rotation = Quaternion.Euler(currentEulerRotation.x, currentEulerRotation.y, 0f);
    }

    #endregion

    #region Input and Smoothing

    public float currentZoomSpeed;

    public float  nextZoomScroll;

    public Queue<Vector2> previousInputs;
    public Vector2 mostRecentLookInput, mostRecentRawInput;
    public FirstPersonCameraController.CameraRotationSettings mostRecentSettings;

    public Vector2 lastMousePosition;
    #region Smoothing
    public Vector2[] m_SmoothLookBuffer;
    public int m_SmoothLookBufferIndex;
    public int m_SmoothLookBufferCount;

    #endregion
    public void UpdateInput()
    {
        // Keeps zoom in 0..1 before controller input and then mouse input are processed.
        currentZoom = Mathf.Clamp01(currentZoom);
        ProcessControllerInput();
        ProcessMouseInput();
    }


    #region InputSystemProcessing

    public void ProcessControllerInput()
    {
    }
    public bool mouseHeldDown;
    public Vector2 mouseDownPosition, mouseDownCamEulerAngles;
    public void ProcessMouseInput()
    {
    }
    public void OnPointerDown()
    {
        mouseHeldDown = true;
    }
    public void OnPointerUp()
    {
        mouseHeldDown = false;
    }

    #endregion

    #endregion
}
