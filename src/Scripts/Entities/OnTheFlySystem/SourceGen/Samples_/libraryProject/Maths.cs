using UnityEngine;

public static class Maths
{
    public static System.Random random = new System.Random();

    public static float SnapToRound(float value, float step)
    {
        return Mathf.Round(value / step) * step;
    }

    public static float NextFloatInNormalDistribution()
    {
        double u1 = 1.0 - random.NextDouble();
        double u2 = random.NextDouble();
        return (float)(System.Math.Sqrt(-2.0 * System.Math.Log(u1)) * System.Math.Cos(2.0 * System.Math.PI * u2));
    }

    public static float NextFloatInGaussianDistribution(float min, float max)
    {
        float value = (NextFloatInNormalDistribution() / 6f + 0.5f) * (max - min) + min;
        return Mathf.Clamp(value, min, max);
    }
}
