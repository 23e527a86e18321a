/*
 * A serializable rule set for snapping a build object onto a face: conditions for when the rule
 * applies, sliding flags, slice fractions per face axis, a Y alignment for each of six faces, a
 * face-normal alignment and a fallback. GetAlignment picks one of the six face alignments by
 * direction.
 */
using UnityEngine;

[System.Serializable]
public struct FaceSnapRuleSet
{
    /// <summary>
    /// Hidden in the inspector, but ToString returns it, so it labels the rule wherever the struct
    /// is printed.
    /// </summary>
    [HideInInspector]
    public string name;

    [Header("Use Rule Conditions")]
    public BuilderInfo.SnapObjectType buildObjectType;
    public OnSameSize onSameSize;
    public OnRotationalOffset onRotationalOffset;
    public OffsetSpace offsetSpace;

    [Header("Sliding")]
    public bool allowSliding;
    public bool forceSlidingOnYCenterSlices;

    [Header("Slice Values Per Face Axis")]
    [Range(0,1)]
    public float xFaceXSlice;
    [Range(0, 1)]
    public float xFaceYSlice;
    [Range(0, 1)]
    public float zFaceXSlice;
    [Range(0, 1)]
    public float zFaceYSlice;
    [Range(0, 1)]
    public float yFaceXSlice;
    [Range(0, 1)]
    public float yFaceYSlice;

    [Header("Snap Alignment along Y Axis")]
    public SnapYAlignment frontSnapAlignment;
    public SnapYAlignment backSnapAlignment;
    public SnapYAlignment rightSnapAlignment;
    public SnapYAlignment leftSnapAlignment;
    public SnapYAlignment upSnapAlignment;
    public SnapYAlignment downSnapAlignment;

    [Header("Snap Alignment along Face Normal")]
    public SnapHitFaceNormalAlignment hitFaceNormalAlignment;

    [Header("Fallback Approach")]
    public FallbackApproach fallbackApproach;

    public SnapYAlignment GetAlignment(Direction_6Way direction)
    {
        // Down is the default arm, so any value other than the five named directions returns
        // downSnapAlignment, including an undefined cast.
        return direction switch
        {
            Direction_6Way.Forward => frontSnapAlignment,
            Direction_6Way.Right => rightSnapAlignment,
            Direction_6Way.Back => backSnapAlignment,
            Direction_6Way.Left => leftSnapAlignment,
            Direction_6Way.Up => upSnapAlignment,
            _ => downSnapAlignment
        };
    }

    public override string ToString()
    {
        return name;
    }
}
