// Stand-in for UnityEngine.InputSystem.PlayerInput: the component that holds a player's input actions; fields hold it, nothing is read from it here.
namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour { }
}
