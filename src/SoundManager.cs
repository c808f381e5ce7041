using UnityEngine;

/// <summary>
/// Music and sound effects with their volumes from the options. Kept across scenes. What plays is
/// kept in menuMusicPlaying, hornPlaying and lastSound.
/// </summary>
public class SoundManager : MonoBehaviour
{
	private static SoundManager _instance;
	public static SoundManager instance
	{
		get
		{
			if (_instance == null)
			{
				new GameObject("SoundManager").AddComponent<SoundManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Length in seconds of the coin counting clip.
	/// </summary>
	public float coinSoundLength = 1.5f;
	public float musicVolume;
	public float soundVolume;
	public bool menuMusicPlaying;
	public bool hornPlaying;
	public string lastSound;

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
		musicVolume = PlayerPrefs.GetFloat("musicValue", 0.5f);
		soundVolume = PlayerPrefs.GetFloat("soundValue", 0.5f);
	}

	public void SetMusicVolume(float volume) { musicVolume = volume; }
	public void SetSoundVolume(float volume) { soundVolume = volume; }
	public void PlayMenuMusic() { menuMusicPlaying = true; }
	public void StopMenuMusic() { menuMusicPlaying = false; }
	public float GetCoinSoundLength() { return coinSoundLength; }
	public void PlayButtonSound() { Play("button"); }
	public void PlayCoinSound() { Play("coin"); }
	public void PlayBrakeSound() { Play("brake"); }
	public void PlayCollisionSound() { Play("collision"); }
	public void PlayCrashSound() { Play("crash"); }
	public void PlayOvertakeSound() { Play("overtake"); }
	public void PlaySharpTurnSound() { Play("sharp_turn"); }
	public void PlayHornSound() { hornPlaying = true; Play("horn"); }
	public void StopHornSound() { hornPlaying = false; }

	private void Play(string sound)
	{
		if (soundVolume > 0f)
		{
			lastSound = sound;
		}
	}
}
