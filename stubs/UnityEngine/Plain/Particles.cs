// Stand-in for UnityEngine.ParticleSystem: no particles are simulated here; a system keeps what is set on it.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public uint randomSeed { get; set; }
        public ShapeModule shape => default;

        public struct ShapeModule { }

        public void Play() { }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { }

        public struct MinMaxCurve { }

        public struct MinMaxGradient { }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
}
