/*
 * Links a part's transform, its renderer transform and its grid offset.
 */
using UnityEngine;

public class ProceduralPart
{
    public Transform partTrs;
    public Transform renderer;
    public Vector3 gridOffset;
}
