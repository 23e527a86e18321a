using System.Runtime.CompilerServices;
using UnityEngine;

// Location on disk where this will get created
[CreateAssetMenu(fileName = "Song_", menuName = "DJ/Song")]
public class Song : UniqueIdScriptableObject
{
    /// <summary>
    /// This clip is assigned to DJManager's AudioSource when the song's turn comes.
    /// </summary>
    public AudioClip clip;
    public string songName;
}
