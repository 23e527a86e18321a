/*
 * Component holding a reference to a temporary cable intersection object.
 */
using UnityEngine;

public class LineRendHolderRefs : MonoBehaviour {
    public GameObject tempCableIntersectionObj;
}
