// Stand-in for Beautify (BeautifyEffect): the camera image effect component that fields hold; nothing is drawn.
using UnityEngine;

namespace BeautifyEffect
{
    public class Beautify : MonoBehaviour { }
}
