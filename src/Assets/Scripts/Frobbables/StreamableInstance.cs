/*
 * Stores a streamed prop's multiplayer consumption data, server stream ID, map index, stripping
 * state and optional stream lookup.
 */
using UnityEngine;

public class StreamableInstance : MonoBehaviour
{
    public MpPropConsumedData mpPropConsumedData;
    public StreamID serverStreamID;
    public int mapIndex;
    public int currentStripping;
    public PropStreaming.InstanceLookup? streamLookup;
}
