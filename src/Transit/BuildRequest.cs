/// <summary>
/// Bundles the inputs of one build attempt: the target grid space, a force flag, a rotation and a
/// machine definition; BuildError lists None or Blocked.
/// </summary>
public class BuildRequest {
    public enum BuildError {
        None,
        Blocked
    }

    public GridSpace space;
    public bool forceBuild;
    public int rotation;
    public BuilderInfo machineDef;

    public BuildRequest(GridSpace space, bool forceBuild, int rotation, BuilderInfo machineDef) {
        this.space = space;
        this.forceBuild = forceBuild;
        this.rotation = rotation;
        this.machineDef = machineDef;
    }
}
