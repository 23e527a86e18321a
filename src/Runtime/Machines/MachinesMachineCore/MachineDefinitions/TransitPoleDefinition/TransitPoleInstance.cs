/*
 * Four visual update levels, ordered from none, to audio only, to on-map only, to always.
 */
using System.Runtime.CompilerServices;
using NaughtyAttributes;
using UnityEngine;
using Unity.Mathematics;
using UnityEngine.Assertions;
using Collider = UnityEngine.Collider;
using Transform = UnityEngine.Transform;

public enum VisualsUpdateFrequency
{
    NoVisualUpdates,
    UpdateOnlyAudio,
    UpdateWhenOnMap,
    AlwaysUpdate,
}
