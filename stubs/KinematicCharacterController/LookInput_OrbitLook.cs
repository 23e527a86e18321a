// Stand-in for KinematicCharacterController.Walkthrough.LookInput_OrbitLook: the walkthrough's orbit-look camera input; its pitch keeps what is set.
using UnityEngine;

namespace KinematicCharacterController.Walkthrough
{
    public class LookInput_OrbitLook : MonoBehaviour
    {
        public float PitchAngle;
    }
}
