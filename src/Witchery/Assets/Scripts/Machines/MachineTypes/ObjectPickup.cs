/*
 * Component holding pickup state and indices; prefabIndex starts at -1 until it is assigned.
 */
using UnityEngine;

public class ObjectPickup : MonoBehaviour
{
    public bool isTaken;
    public int chkIndex;
    public int prefabIndex = -1;
    public int instanceId;

    public Transform trans => transform;
}
