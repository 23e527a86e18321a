/*
 * Serializable value grouping a cable's size and attachment flags with per-end rotations and
 * offsets.
 */
using System;
using UnityEngine;

[Serializable]
public struct CableInfo
{
	public bool isLargeCable;

	public bool isLastAttached;

	public Vector3 cableStartRotation;

	public Vector3 cableEndRotation;

	public Vector3 cableStartOffset;

	public Vector3 cableEndOffset;
}
