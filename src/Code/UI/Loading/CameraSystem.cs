/*
 * Camera component with static slots for the current camera and the player camera.
 */
using UnityEngine;

public class CameraSystem : MonoBehaviour
{
    public static CameraSystem currentCamera;

    public static CameraSystem playerCamera;

    public Transform camFollower;

    public Camera activeCamera;
}
