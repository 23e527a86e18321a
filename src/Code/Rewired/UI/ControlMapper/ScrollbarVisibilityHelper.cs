/*
 * A component holding one ScrollRect reference, hidden from Unity's Add Component menu by its
 * empty path.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Rewired.UI.ControlMapper {
    [AddComponentMenu("")]
    public class ScrollbarVisibilityHelper : MonoBehaviour {

        public ScrollRect scrollRect;
    }
}
