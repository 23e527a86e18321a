// Stand-in for Rewired.UI.ControlMapper.ControlMapper: the control remapping screen, a plain component here.
using UnityEngine;

namespace Rewired.UI.ControlMapper
{
    public class ControlMapper : MonoBehaviour { }
}
