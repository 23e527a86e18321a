/*
 * Asset holding a list of audio sources.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioScriptObject : ScriptableObject
{
    public List<AudioSource> audioSourceMap = new List<AudioSource>();
}
