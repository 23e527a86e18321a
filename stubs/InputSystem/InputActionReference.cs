// Stand-in for UnityEngine.InputSystem.InputActionReference and InputAction: an asset holding an action; no pointer or stick moves here, so a value reads as zero, as Input's axes do.
namespace UnityEngine.InputSystem
{
    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; set; } = new InputAction();
    }

    public sealed class InputAction
    {
        public TValue ReadValue<TValue>() where TValue : struct => default;
    }
}
