// Stand-in for the KriptoFX Realistic Effects asset, RFX4_PhysicsMotion_NG: moves debris by physics; no physics runs here.
using UnityEngine;

public class RFX4_PhysicsMotion_NG : MonoBehaviour
{
    public void AddExplosionForce(float force, Vector3 position, float radius)
    {
    }
}
