/*
 * Empty class that MessagePack serializes using member names as keys.
 */
using MessagePack;

[MessagePackObject(true)]
public class InputRecorderState
{
}
