/*
 * Asset holding a character's narrative entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterData : ScriptableObject
{
    public List<NarrativeEntryData> entries = new List<NarrativeEntryData>();
}
