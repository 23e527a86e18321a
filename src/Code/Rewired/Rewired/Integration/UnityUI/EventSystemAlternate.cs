/*
 * Declares a two-value enum for mouse versus touch pointers, with obsolete-member warnings
 * silenced.
 */
#pragma warning disable 618
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI {
    public enum PointerEventType {
        Mouse,
        Touch
    }
}
