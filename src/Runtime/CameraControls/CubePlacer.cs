/*
 * Component storing a grid coordinate; SetPosition only records it and leaves the transform
 * untouched.
 */
using UnityEngine;

public class CubePlacer : MonoBehaviour {
    public Vector3Int coord;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetPosition(Vector3Int newCoord) {
        coord = newCoord;
    }
}
