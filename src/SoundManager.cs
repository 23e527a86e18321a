using FMODUnity;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public static SoundManager _instance;

	public EventReference[] menuSoundEvents;

	public static SoundManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("SoundManager").AddComponent<SoundManager>();
			}
			return _instance;
		}
	}

	public void PlayMenuSound(MenuSounds sound, bool ignorePause = false)
	{
		if (Time.timeScale == 0f && !ignorePause && sound != MenuSounds.Pause)
			return;
		if (menuSoundEvents == null || (int)sound >= menuSoundEvents.Length)
			return;
		RuntimeManager.PlayOneShot(menuSoundEvents[(int)sound]);
	}
}
