/*
 * Component holding the current aim raycast state, the perspective, and the snapping and rotation
 * flags for a logistics build object, with no behavior of its own.
 */
using UnityEngine;

public class MachineBasedLogisticsObject : MonoBehaviour
{
    public bool hasCastHit;
    public bool smartSnapEnabled;
    public RaycastHit currentAimHit;
    public Vector3 currentAimDir;
    public Vector3 currentAimOrigin;
    public Vector3 currentAimTarget;
    public PlayerBuilder.Perspective currentPerspective;
    public bool allowSnapping;
    public bool canRotate;
}
