/*
 * Log entry for a discovered omniseeker frequency, keyed on the seek info's hash. Quality 80 and
 * frequency 440 render as "New Frequency Discovered! 80% - " followed by the highlight tag and
 * "440Hz".
 */
using UnityEngine;

public class FrequencyDiscoveredSystemMessage : SystemMessageInfo
{
    public PlayerOmniseeker.SeekInfo seekInfo;

    public override MessageType type => MessageType.FrequencyDiscovered;
    public override int ID => seekInfo.GetHashCode();

    public FrequencyDiscoveredSystemMessage(PlayerOmniseeker.SeekInfo seekInfo) 
    {        
        this.seekInfo = seekInfo;
    }

    public override string ToString()
    {
        return $"New Frequency Discovered! {seekInfo.quality}% - {GetTextHighlightColor()}{seekInfo.frequency}Hz";
    }
}
