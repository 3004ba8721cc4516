/*
 * In-game audio reached through the static Instance set in Awake. Sounds and music play only when
 * their PlayerPrefs flag is 1, and a missing key counts as on. StopMusic pauses the music whatever
 * the flags say.
 */
using UnityEngine;

public class GameSoundManager : MonoBehaviour
{

	public AudioSource music;
	public AudioSource clickSound;
	public AudioSource pickGiftSound;
	public AudioSource pickMagnetSound;
	public AudioSource pickShieldSound;
	public AudioSource pickLifeSound;
	public AudioSource hitSound;
	public AudioSource looseSound;
    

	public static GameSoundManager Instance;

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
