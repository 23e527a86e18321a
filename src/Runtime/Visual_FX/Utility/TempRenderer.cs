/*
 * Component holding a mesh filter and mesh renderer pair.
 */
using UnityEngine;

public class TempRenderer : MonoBehaviour
{
    public MeshFilter mf;
    public MeshRenderer mr;
}
