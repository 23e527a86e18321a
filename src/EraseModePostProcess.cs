/*
 * Holds serialized settings for an erase-mode camera effect: the camera, effect material, grid
 * positions and padding, a time value, and per-axis smooth-damp velocities.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EraseModePostProcess : MonoBehaviour {
    [SerializeField] public Camera camera;
    [SerializeField] public Material eraseModeEffect;
    public float gridPadding;
    public Vector3 startPositionOuterCube;
    public Vector3 firstGridPosition;
    public Vector3 secondGridPosition;
    public float kElapsedTime;
    public Vector3 storedAndroidPosition;
    public float androidXSmoothDampVelocity;
    public float androidYSmoothDampVelocity;
    public float androidZSmoothDampVelocity;
}
