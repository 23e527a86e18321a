/*
 * Unity component declaring no fields or methods of its own.
 */
using UnityEngine;

public class RingSegmentMover : MonoBehaviour
{
}
