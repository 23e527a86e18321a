/// <summary>
/// Holds a machine audio source with playing and second-pass flags and a timer.
/// </summary>
public struct MachineAudioInstance {
    public MachineFMODSource audioSource;
    public bool playing;
    public bool secondPass;
    public float timer;
}
