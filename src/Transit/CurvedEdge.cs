/// <summary>
/// An Area that also keeps an untyped attachedConveyorNetwork reference.
/// </summary>
public class CurvedEdge : Area {
    public object attachedConveyorNetwork;
}
