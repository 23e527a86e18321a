/*
 * Display name, portrait and text color for one narrative speaker.
 */
using System;
using UnityEngine;

[Serializable]
public class SpeakerInfo
{
    public NarrativeEntryData.Speaker _speaker;
    public string _displayName;
    public Sprite _speakerPortrait;
    public Color _textColor;
}
