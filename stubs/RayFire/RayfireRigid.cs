// Stand-in for RayFire.RayfireRigid: the fracturing component a destructible holds; nothing is fractured here.
using UnityEngine;

namespace RayFire
{
    public class RayfireRigid : MonoBehaviour
    {
    }
}
