/*
 * Serializable FMOD source reference with one-shot, editor and repeat-delay settings.
 */
using System;
using UnityEngine;

[Serializable]
public struct MachineFMODSource
{
    public FMODAudioSource fmod;
    public bool isOneShot;
    public bool enabledInEditor;
    public Vector2 repeatDelay;
}
