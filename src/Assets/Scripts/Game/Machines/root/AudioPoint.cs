/*
 * Serializable struct holding a single Vector3 position.
 */
using System;
using UnityEngine;

[Serializable]
public struct AudioPoint
{
	public Vector3 position;
}
