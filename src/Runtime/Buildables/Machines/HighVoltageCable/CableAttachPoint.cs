/// <summary>
/// Cable attachment state: a knot, plus the twist direction, twist rotation and number of completed
/// twists.
/// </summary>
public struct CableAttachPoint
{
    public CableKnot      knot;
    public TwistDirection twistDirection;
    public float          twistRotation;
    public int            twistCompletions;
}
