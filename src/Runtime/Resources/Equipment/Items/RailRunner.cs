/*
 * Equipment that exposes hook tuning values and passes cable connection and movement to outside
 * state. TryConnect forwards to the game state's rail run handler. MoveAlongRailRun hands a
 * caller-owned RailRunnerState the frame step, then reports that state's attach position plus an
 * offset, and its orientation. RailRunnerState is a serializable struct passed by ref, so changes
 * land in the caller's copy.
 */
using UnityEngine;

public class RailRunner : Equipment
{
    [SerializeField] public float _hookRadius = 0.4f;
    [SerializeField] public float _hookRange = 4f;
    [SerializeField] public float _hookSpeed = 8;
    [SerializeField] public float _slowCheatHookSpeed = 1;
    [SerializeField] public float _attachVelocity = 8;

    [SerializeField] public float startSpeedPercent = 0.1f;
    [SerializeField] public float accelerationFromStart = 1.2f;
    [SerializeField] public float accelerationSlopeRate = 1f;

    [SerializeField] public float minSpeedPercent = 0.1f;
    [SerializeField] public float maxSpeedPercent = 3f;
    
    public float hookRadius
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _hookRadius;
        }
    }

    public float hookRange
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _hookRange;
        }
    }

    public float hookSpeed
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            // Below 0.1 horizontal speed it uses the slow value, 1 by default instead of 8.
            return Player.instance.fpcontroller.horizontalSpeed < 0.1f ? _slowCheatHookSpeed : _hookSpeed;
        }
    }

    public float attachVelocity
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _attachVelocity;
        }
    }

    public bool hasInInventory
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            // True for any amount of this item's info in the player's inventory.
            return Player.instance.inventory.HasAnyOfResource(this._info);
        }
    }
    #region EQUIPMENT_OVERRIDES
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnUpdate()
    {

    }
    #endregion

    public float curSpeed = 0f;

    public bool reachedMinSpeed = false;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool TryConnect(Vector3 attachPoint, Vector3 attachDirection, MachineInstanceRef<TransitCableInstance> cableRef)
    {
        return GameState.instance.zipGrinderState.TryConnectRailRun(attachPoint, attachDirection, cableRef);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void MoveAlongRailRun(ref RailRunnerState state, float dt, out Vector3 position, out Quaternion orientation, Vector3 offset)
    {
        // The state is moved before it is read, so position and orientation reflect this frame's
        // step.
        state.MoveAlongCables(dt);

        position = state.curAttachPos + offset;
        orientation = state.curAttachOrientation;
    }
}

/// <summary>
/// A value type: plain copies change independently, which is why it travels by ref.
/// </summary>
[System.Serializable]
public struct RailRunnerState
{
    // Where we are in the current cable run.
    public Vector3 curAttachPos;
    public Quaternion curAttachOrientation;

    public float rideTime;

    public bool isConnected;

    public MachineInstanceRef<TransitDepotInstance> _depotRef;
    public int _index;
    public float _distance;
    public bool _isOnLeft;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void MoveAlongCables(float distThisFrame)
    {

        int cableIndex = _index;

        // Returns before touching the depot when not connected, or when the depot reference no
        // longer verifies.
        if (!isConnected)
        {
            return;
        }

        if (!_depotRef.Verify())
        {
            return;
        }

        TransitDepotInstance depot2 = _depotRef.Get();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Disconnect()
    {
        // Resetting this to default clears every field, including isConnected and the depot
        // reference, before the player controller is told to deactivate the rail runner.
        this = default;
        Player.instance.fpcontroller.DeactivateRailRunner();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool TryConnectRailRun(Vector3 attachPoint, Vector3 attachDirection, MachineInstanceRef<TransitCableInstance> cableRef)
    {
        return false;
    }


}
