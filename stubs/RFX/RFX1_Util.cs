// Stand-in for the KriptoFX Realistic Effects asset, RFX1_Util: applies effect properties to a particle system; no particles are drawn here.
using UnityEngine;

public static class RFX1_Util
{
    public static void UpdateParticleSystemWithProperties(ParticleSystem particleSystem, float rin)
    {
    }
}
