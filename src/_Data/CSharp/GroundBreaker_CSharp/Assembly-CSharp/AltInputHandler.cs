/*
 * Unity component holding a PlayerInput reference, camera look values with a smoothing buffer and
 * last output, and a movement action set. It declares data only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
public class AltInputHandler : MonoBehaviour
{
    public class CameraMovementInputs
    {
        [Header("Character Input Values")]
        public Vector2 look;
        public List<Vector3> smoothingBuffer;
        public Vector2 mostRecentOutput;
    }

    public UnityEngine.InputSystem.PlayerInput playerInput;
    public CameraMovementInputs lookInput;
    [NonSerialized]
    public GroundbreakerMovementActions inputActions;
}
