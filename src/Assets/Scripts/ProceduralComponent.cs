using UnityEngine;

/// <summary>
/// Object which can be spawned procedurally or explicitly
/// </summary>
public class ProceduralComponent: MonoBehaviour
{
    /// <summary>
    /// Either the renderer on this object, or the renderer of the main mesh
    /// </summary>
    [SerializeField]
    private Renderer _renderer;
    
    /// <summary>
    /// Either the collider on this object, or the collider for the main mesh
    /// </summary>
    [SerializeField]
    private Collider _collider;

    /// <summary>
    /// Either a light component on this object, or the light component for the machine
    /// </summary>
    [SerializeField]
    private Light _light;

    /// <summary>
    /// Behavior associated with this object, if any
    /// </summary>
    [SerializeField]
    private MonoBehaviour _monoBehavior;

    /// <summary>
    /// Nothing here looks up components. Each accessor returns only the reference assigned in the
    /// inspector, which may be null.
    /// </summary>
    public Renderer renderer { get => _renderer; }
    public Collider collider { get => _collider; }
    public Light light { get => _light; }
    public MonoBehaviour monoBehaviour { get => _monoBehavior; }
}
