/*
 * Bundles a producer's power output and radius into one object, so both values travel together
 * through the power events delegate.
 */
using System.Runtime.CompilerServices;

namespace Source.EventManagement.Models
{
    public class PowerProducerEntityPackage
    {
        public float powerOutput;
        public float powerRadius;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PowerProducerEntityPackage(float powerOutput, float powerRadius)
        {
            this.powerOutput = powerOutput;
            this.powerRadius = powerRadius;
        }
    }
}
