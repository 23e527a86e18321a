// Stand-in for the KriptoFX Realistic Effects asset, RFX1_ParticleGravityBezierLine: pulls particles along a curve; keeps the curve it is given.
using UnityEngine;

public class RFX1_ParticleGravityBezierLine : MonoBehaviour
{
    public MonoBehaviour inputCurve;
}
