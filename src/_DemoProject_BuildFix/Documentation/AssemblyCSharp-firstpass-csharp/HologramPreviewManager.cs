using System.Runtime.CompilerServices;
using UnityEngine;

public class HologramPreviewManager : MonoBehaviour
{
    public Transform currentTransform;
    public Vector3Int currentDimensions;
    public bool isInside;
    public bool lastHitTransformIsInValidState;
    public ExplosiveInstance currentExInst;
}
