/*
 * Base grid renderer that gives its world position rounded to integers and holds a material-update
 * switch.
 */
using UnityEngine;

public abstract class AbstractGridRenderer : MonoBehaviour
{
    public bool canUpdateMaterials;

    public Vector3 RealIntPosition()
    {
        return Vector3Int.RoundToInt(transform.position);
    }
}
