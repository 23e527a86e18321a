/*
 * Empty component that adds no fields or methods to MonoBehaviour.
 */
using UnityEngine;

public class MatPropertySet : MonoBehaviour
{
}
