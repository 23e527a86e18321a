/// <summary>
/// Movement input states: none or walking.
/// </summary>
public enum InputMoveState {
    NONE,
    WALK
}
