/*
 * Event arguments carrying the game object a shield detected.
 */
using System;
using UnityEngine;

public class RFX1_ShieldDetectInfo : EventArgs {
    public GameObject DetectedGameObject;
}
