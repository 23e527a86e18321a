// Stand-in for UnityEngine.UI.AspectRatioFitter: keeps the aspect ratio it is given; no layout runs here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio { get; set; } = 1f;
    }
}
