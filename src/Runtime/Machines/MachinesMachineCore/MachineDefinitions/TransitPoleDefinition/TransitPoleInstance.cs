using System.Runtime.CompilerServices;
using NaughtyAttributes;
using RFUniverse;
using UnityEngine;
using Unity.Mathematics;
using Unity.Collections;
using UnityEngine.Assertions;
using Collider = UnityEngine.Collider;
using Float2 = RFUniverse.Float2;
using Transform = UnityEngine.Transform;

public enum VisualsUpdateFrequency
{
    NoVisualUpdates,
    UpdateOnlyAudio,
    UpdateWhenOnMap,
    AlwaysUpdate,
}
