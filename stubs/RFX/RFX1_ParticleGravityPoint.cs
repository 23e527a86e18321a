// Stand-in for the KriptoFX Realistic Effects asset, RFX1_ParticleGravityPoint: pulls particles toward a point; keeps the curve and pan offset it is given.
using UnityEngine;

public class RFX1_ParticleGravityPoint : MonoBehaviour
{
    public MonoBehaviour inputCurve;
    public float rin;
    public Vector2 panOffsetOverride;

    public void SetPanOffsetOverride(Vector2 panOffset)
    {
        panOffsetOverride = panOffset;
    }
}
