/*
 * HologramPreview subclass that adds serialized groups of renderers, one group per variation.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class HologramPreviewVariations : HologramPreview
{
    [SerializeField]
    public VariationGroup[] variationGroups;

    [Serializable]
    public struct VariationGroup
    {
        public Renderer[] renderers;
    }
}
