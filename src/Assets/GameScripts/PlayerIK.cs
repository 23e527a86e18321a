/*
 * Exposes the four limb effectors of a full-body biped IK solver. Callers can attach any one of
 * them to a transform with chosen position and rotation weights, then ask whether it is in use,
 * judged either by nonzero weight or by its current target. The AimIK, LimbIK and second-hand
 * components are only stored and handed out. Every effector accessor reads through ikSystem, so
 * each one needs the FullBodyBipedIK that Start looks up.
 */
using UnityEngine;
using RootMotion.FinalIK;
using RootMotion.Demos;

public class PlayerIK : MonoBehaviour
{
    public enum Effector
    {
        RightHand,
        LeftHand,
        RightFoot,
        LeftFoot,
    }

    [SerializeField] public AimIK _aimIK;
    [SerializeField] public LimbIK _limbIK;
    [SerializeField] public SecondHandOnGun _secondHandOnGun;
    [SerializeField] public FullBodyBipedIK ikSystem;

    public AimIK aimIK { get { return _aimIK; } }
    public LimbIK limbIK { get { return _limbIK; } }
    public SecondHandOnGun secondHandOnGun { get { return _secondHandOnGun; } }
    public IKEffector rightHand { get { return ikSystem.solver.rightHandEffector; } }
    public IKEffector leftHand  { get { return ikSystem.solver.leftHandEffector; } }
    public IKEffector rightFoot { get { return ikSystem.solver.rightFootEffector; } }
    public IKEffector leftFoot { get { return ikSystem.solver.leftFootEffector; } }

    public void Start()
    {
        // Overwrites any inspector-assigned ikSystem with the component on this same GameObject;
        // if there is none, the effector properties fail when read.
        ikSystem = GetComponent<FullBodyBipedIK>();
    }

    public void SetEffector(Transform parent, Effector effector, float positionWeight, float rotationWeight)
    {
        // Each case attaches the effector through SetParent, then writes both weights; an Effector
        // value outside the four cases changes nothing.
        switch (effector)
        {
            case PlayerIK.Effector.RightHand:
                rightHand.SetParent(parent);
                rightHand.positionWeight = positionWeight;
                rightHand.rotationWeight = rotationWeight;
                break;
            case PlayerIK.Effector.LeftHand:
                leftHand.SetParent(parent);
                leftHand.positionWeight = positionWeight;
                leftHand.rotationWeight = rotationWeight;
                break;
            case PlayerIK.Effector.RightFoot:
                rightFoot.SetParent(parent);
                rightFoot.positionWeight = positionWeight;
                rightFoot.rotationWeight = rotationWeight;
                break;
            case PlayerIK.Effector.LeftFoot:
                leftFoot.SetParent(parent);
                leftFoot.positionWeight = positionWeight;
                leftFoot.rotationWeight = rotationWeight;
                break;
        }
    }

    /// <summary>
    /// An effector counts as in use if either weight is above zero, so one that is attached but has
    /// both weights at 0 reports false.
    /// </summary>
    public bool EffectorInUse(Effector effector)
    {
        switch (effector)
        {
            case Effector.RightHand:
                return (rightHand.positionWeight > 0f || rightHand.rotationWeight > 0f);
            case Effector.LeftHand:
                return (leftHand.positionWeight > 0f || leftHand.rotationWeight > 0f);
            case Effector.RightFoot:
                return (rightFoot.positionWeight > 0f || rightFoot.rotationWeight > 0f);
            case Effector.LeftFoot:
                return (leftFoot.positionWeight > 0f || leftFoot.rotationWeight > 0f);
        }
        return false;
    }

    /// <summary>
    /// Only compares the effector's target with parent; the weights are not checked.
    /// </summary>
    public bool EffectorInUse(Effector effector, Transform parent)
    {
        switch (effector)
        {
            case Effector.RightHand:
                return rightHand.target == parent;
            case Effector.LeftHand:
                return leftHand.target == parent;
            case Effector.RightFoot:
                return rightFoot.target == parent;
            case Effector.LeftFoot:
                return leftFoot.target == parent;
        }
        return false;
    }
}
