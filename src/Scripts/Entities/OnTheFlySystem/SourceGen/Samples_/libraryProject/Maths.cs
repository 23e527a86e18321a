/*
 * Rounding and random helpers: snapping to a multiple, and drawing standard-normal samples with
 * the Box-Muller transform.
 */
using UnityEngine;

public static class Maths {

    public static float SnapToRound( float value, int multiple ) {
        return Mathf.Round( value / multiple ) * multiple;
    }

    public static float NextFloatInNormalDistribution() {
        // Flooring 1 - Random.value at 1e-6 keeps Log away from zero.
        float u1 = Mathf.Max( 1f - Random.value, 1e-6f );
        float u2 = Random.value;
        return Mathf.Sqrt( -2f * Mathf.Log( u1 ) ) * Mathf.Sin( 2f * Mathf.PI * u2 );
    }

    public static float NextFloatInGaussianDistribution( float min, float max ) {
        float mean = ( min + max ) / 2;
        // Six deviations span min to max. For example, 0..12 gives mean 6 and deviation 2, and
        // Clamp cuts off any rare tail beyond.
        float deviation = ( max - min ) / 6;
        return Mathf.Clamp( mean + deviation * NextFloatInNormalDistribution(), min, max );
    }
}
