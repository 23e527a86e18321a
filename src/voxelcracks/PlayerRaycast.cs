/*
 * A shortcut to the player camera's transform, looked up again on each access.
 */
using UnityEngine;

public static class PlayerRaycast
{
    public static Transform cameraTransform => Player.instance.cam.transform;
}
