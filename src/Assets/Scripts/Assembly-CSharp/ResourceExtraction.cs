/*
 * Marker component with no members, located by scene scans for resource veins.
 */
using UnityEngine;

public class ResourceExtraction : MonoBehaviour
{
}
