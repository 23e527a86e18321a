/*
 * Pairs a main light with a separate shadow light and an on flag.
 */
using UnityEngine;

public class PointLight : MonoBehaviour
{
    public Light light;
    public Light shadowLight;
    public bool on;
}
