/*
 * Component holding a fog profile, fade distances and a 0–10 priority.
 */
using UnityEngine;
public class FogOverrideBox : MonoBehaviour
{
    [SerializeField]
    public Vector3 fadeDistances;
    [Header("Fog Settings")]
    public FogProfile fogProfile;
    [Range(0f, 10f)]
    public int priority;
}
