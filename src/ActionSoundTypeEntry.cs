/*
 * Serializable pairing of a sound type with an FMOD audio source.
 */
using System;

[Serializable]
public class ActionSoundTypeEntry
{
    public SoundType soundType;
    public FMODAudioSource soundSource;
}
