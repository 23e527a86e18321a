/*
 * Component holding two camera mode flags and no behavior.
 */
using UnityEngine;

public class CameraMainLogic : MonoBehaviour
{
    public bool postCamera;

    public bool camSim;
}
