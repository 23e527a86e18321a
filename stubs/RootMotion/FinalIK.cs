// Stand-in for RootMotion FinalIK: IK components and effectors that keep their targets and weights; no pose is solved.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class IKEffector
    {
        public Transform target;
        public float positionWeight;
        public float rotationWeight;

        public void SetParent(Transform parent) => target = parent;
    }

    public class IKSolverFullBodyBiped
    {
        public IKEffector rightHandEffector { get; } = new IKEffector();
        public IKEffector leftHandEffector { get; } = new IKEffector();
        public IKEffector rightFootEffector { get; } = new IKEffector();
        public IKEffector leftFootEffector { get; } = new IKEffector();
    }

    public class FullBodyBipedIK : MonoBehaviour
    {
        public IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped();
    }

    public class AimIK : MonoBehaviour { }

    public class LimbIK : MonoBehaviour { }
}

namespace RootMotion.Demos
{
    public class SecondHandOnGun : MonoBehaviour { }
}
