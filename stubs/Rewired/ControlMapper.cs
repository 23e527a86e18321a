// Stand-in for Rewired.UI.ControlMapper.ControlMapper: the control remapping screen, a plain component here.
using UnityEngine;

namespace Rewired.UI.ControlMapper
{
    public class ControlMapper : MonoBehaviour
    {
        public readonly Options options = new Options();

        public sealed class Options
        {
            public float mouseXYSensitivity = 1f;
            public float xySensitivity = 1f;
        }
    }
}
