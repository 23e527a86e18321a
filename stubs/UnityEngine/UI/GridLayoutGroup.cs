// Stand-in for UnityEngine.UI.GridLayoutGroup: a layout component that lays out its children in a grid; here it keeps nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
    }
}
