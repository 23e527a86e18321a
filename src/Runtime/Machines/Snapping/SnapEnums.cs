/// <summary>
/// Option enums for snap placement: offset space, which rotations an offset applies at, size
/// matching, box edges, face alignment and vertical alignment. They carry no logic. Offset_0_180
/// and Offset_90_270 name rotation pairs, and the Offset_Not_ members each name one rotation to
/// exclude.
/// </summary>
public enum OffsetSpace
{
    Local,
    Local_Face,
    World,
    World_Face
}

public enum OnRotationalOffset
{
    Ignore,
    Offset_0,
    Offset_90,
    Offset_180,
    Offset_270,
    Offset_0_180,
    Offset_90_270,
    Offset_Not_0,
    Offset_Not_90,
    Offset_Not_180,
    Offset_Not_270
}

public enum OnSameSize
{
    Ignore,
    Same_Edge,
    Same_Size,
    Diff_Edge
}

public enum SnapBoxEdge
{
    None,
    BackBottom,
    FrontBottom,
    BackTop,
    FrontTop
}

public enum SnapHitFaceNormalAlignment
{
    Default,
    Butting,
    Flushed,
    FlushedOnDiffFace,
    FlushedOnDiffFaceWithOffset
}

public enum SnapYAlignment
{
    NewBot_to_OldBot,
    NewBot_to_OldTop,
    NewTop_to_OldBot,
    NewTop_to_OldTop,
    AllowSliding_NewTop,
    AllowSliding_NewBot,
    AutoFail
}
