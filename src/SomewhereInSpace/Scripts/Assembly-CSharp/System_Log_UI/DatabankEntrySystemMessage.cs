/*
 * Log entry announcing a new databank entry by title. The ID is the entry object's hash, so
 * repeats of the same entry update one card, and no highlight tag is used.
 */
using UnityEngine;
using MessagePack;


public class DatabankEntrySystemMessage : SystemMessageInfo
{
    public DatabankEntryData entry;

    public override MessageType type => MessageType.Databank;
    public override int ID => entry.GetHashCode();

    public DatabankEntrySystemMessage(DatabankEntryData entry)
    {
        this.entry = entry;
    }

    public override string ToString()
    {
        return $"New Databank Entry: {entry.title}";
    }
}
