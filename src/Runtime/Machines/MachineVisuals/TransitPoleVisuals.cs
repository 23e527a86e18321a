/*
 * Transit pole visuals holding per-variation colliders and a slide transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class TransitPoleVisuals : MachineVisuals<TransitPoleInstance, TransitPoleDefinition>
{
    public List<Collider> variationColliders;
    [SerializeField]
    public Transform slideXfm;
}
