/*
 * Accumulates consumed amounts for a prop and keeps the latest HUD effect.
 */
using System.Runtime.CompilerServices;

public class MpPropConsumedData
{
    public enum HudEffect
    {
        Mining
    }

    public float consumedAmount;
    public HudEffect hudEffect;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update(float amount, HudEffect effect)
    {
        // Amounts add up across calls, while the effect is simply overwritten by the newest one.
        consumedAmount += amount;
        hudEffect = effect;
    }
}
