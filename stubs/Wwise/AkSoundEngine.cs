// Stand-in for Wwise's AkSoundEngine: posting a sound event plays nothing here and returns no playing id.
using UnityEngine;

public static class AkSoundEngine
{
    public static uint PostEvent(uint eventId, GameObject gameObject) => 0;
}
