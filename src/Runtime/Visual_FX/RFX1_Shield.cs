/*
 * Event arguments carrying the raycast hit of a shield collision.
 */
using System;
using UnityEngine;

public class RFX1_ShieldCollisionInfo : EventArgs {
    public RaycastHit Hit;
}
