// Stand-in for UnityEngine.ParticleSystem: no particles are simulated here; a system keeps what is set on it.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, this system emits nothing: Play, Emit and Stop are empty, while main still
    /// reads and writes this system's stop action.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        public uint randomSeed { get; set; }
        public ShapeModule shape => default;
        public MainModule main => new MainModule(this);

        Transform _customSimulationSpace;
        ParticleSystemStopAction _stopAction;

        public struct MainModule
        {
            readonly ParticleSystem _system;

            public MainModule(ParticleSystem system) { _system = system; }

            public Transform customSimulationSpace => _system._customSimulationSpace;

            public ParticleSystemStopAction stopAction
            {
                get => _system._stopAction;
                set => _system._stopAction = value;
            }
        }

        public struct ShapeModule { }

        public void Play() { }
        public void Emit(int count) { }
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) { }

        public struct MinMaxCurve { }

        public struct MinMaxGradient { }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public enum ParticleSystemStopAction { None }
}
