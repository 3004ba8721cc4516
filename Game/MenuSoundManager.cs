/*
 * Menu-scene audio reached through the static Instance set in Awake. It plays effects or music
 * only while the matching PlayerPrefs flag is 1 or absent. StopMusic pauses the music
 * unconditionally.
 */
using UnityEngine;

public class MenuSoundManager : MonoBehaviour
{
	public AudioSource clickSound;
	public AudioSource purchaseSound;
	public AudioSource lockedSound;
	public AudioSource music;

	public static MenuSoundManager Instance;

	void Awake()
	{
		Instance = this;
	}

	public void PlaySound(AudioSource sound)
    {
        if (sound && PlayerPrefs.GetInt("sound_enabled", 1) == 1)
        {
			sound.Play();
		}
	}

	public void PlayMusic()
    {
        if (music && PlayerPrefs.GetInt("music_enabled", 1) == 1)
        {
			music.Play();
        }
	}

	public void StopMusic()
	{
		if (music)
		{
			music.Pause();
		}
	}
}
