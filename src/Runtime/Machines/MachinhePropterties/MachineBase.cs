using UnityEngine;

/// <summary>
/// Updates that can happen on the server.
/// </summary>
public delegate void UpdateStateFunction<T, V>(ref T inst, ref StreamedMachineData<T, V> streamedData, float dt)
    where T : struct, IMachineInstance<T, V>, IMachineInstance<T>
    where V : MachineDefinition<T, V>;

/// <summary>
/// Updates that can be live on both the server and visualizer.
/// </summary>
public delegate void UpdateTransformFunction<T, V>(ref T inst, ref StreamedMachineData<T, V> streamedData)
    where T : struct, IMachineInstance<T, V>, IMachineInstance<T>
    where V : MachineDefinition<T, V>;

/// <summary>
/// Updates that can only happen the client (ie. local audio sources.)
/// </summary>
public delegate bool UpdateAudioStateFunction<T, V>(ref T inst, ref StreamedMachineData<T, V> streamedData)
    where T : struct, IMachineInstance<T, V>, IMachineInstance<T>
    where V : MachineDefinition<T, V>;
