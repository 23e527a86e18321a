/*
 * Equipment exposing serialized stilt settings through read-only properties, with an active flag
 * refreshed each update.
 */
using UnityEngine;

public class Stilts : Equipment {
    [SerializeField] public float _stiltHeight;
    [SerializeField] public float _raiseSpeed;
    [SerializeField] public float _stiltThresholdClose;
    [SerializeField] public float _stiltThresholdFar;
    public bool _active;

    public float stiltHeight { get { return _stiltHeight; } }
    public float raiseSpeed { get { return _raiseSpeed; } }
    public float stiltThresholdClose { get { return _stiltThresholdClose; } }
    public float stiltThresholdFar { get { return _stiltThresholdFar; } }
    public bool active { get { return _active; } }

    /// <summary>
    /// The active property reports isActive as it was at the last update, not live.
    /// </summary>
    public override void OnUpdate() {
        _active = isActive;
    }
}
