/*
 * A plain class rather than a Unity component, holding face snapping state next to a
 * PlayerBuilder.
 */
using UnityEngine;

public class FaceSnapping
{
	public PlayerBuilder playerBuilder;

	public Vector3 snapBoxRaycastHitPos;

	public int currentRuleIndex;

	public bool smartFaceSnapping;
}
