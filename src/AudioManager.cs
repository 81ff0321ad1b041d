using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Plays the music (one looping track at a time) and the sound effects, with clips loaded by name
/// from Resources/Audio. Music and effects start muted when the player switched them off
/// (MusicEnabled, SoundFXEnabled).
/// </summary>
public class AudioManager : SingletonBase<AudioManager>
{
	public AudioMixer audioMixer;
	public string basicMusicFile;

	public Dictionary<string, AudioClip> audioEntries = new Dictionary<string, AudioClip>();

	AudioSource _music;
	AudioSource _fx;

	protected override void OnAwake()
	{
		base.OnAwake();
		_music = gameObject.AddComponent<AudioSource>();
		_music.loop = true;
		_fx = gameObject.AddComponent<AudioSource>();
		if (PlayerPrefs.HasKey("MusicEnabled") && PlayerPrefs.GetInt("MusicEnabled") == 0)
		{
			MuteMusic();
		}
		if (PlayerPrefs.HasKey("SoundFXEnabled") && PlayerPrefs.GetInt("SoundFXEnabled") == 0)
		{
			MuteFX();
		}
		ChangeMusic(basicMusicFile);
	}

	public AudioClip GetAudioClip(string clipName)
	{
		AudioClip clip;
		if (!audioEntries.TryGetValue(clipName, out clip))
		{
			clip = Resources.Load<AudioClip>("Audio/" + clipName);
			audioEntries[clipName] = clip;
		}
		return clip;
	}

	public void ChangeMusic(string musicName)
	{
		if (string.IsNullOrEmpty(musicName) || (_music.clip != null && _music.clip.name == GetAudioClip(musicName).name && _music.isPlaying))
		{
			return;
		}
		_music.clip = GetAudioClip(musicName);
		_music.Play();
	}

	public void FXPlayOneShot(string clipName)
	{
		FXPlayOneShot(clipName, 1f, 1f, 0f, false);
	}

	public void FXPlayOneShot(string clipName, bool ignorePause)
	{
		FXPlayOneShot(clipName, 1f, 1f, 0f, ignorePause);
	}

	/// <summary>
	/// Plays an effect at the volume and pitch given, after a delay in seconds (real time when
	/// ignorePause is set, so menu sounds play while the game is paused).
	/// </summary>
	public void FXPlayOneShot(string clipName, float volume, float pitch = 1f, float delay = 0f, bool ignorePause = false)
	{
		if (_fx.mute)
		{
			return;
		}
		if (delay > 0f)
		{
			StartCoroutine(PlayDelayed(clipName, volume, pitch, delay, ignorePause));
			return;
		}
		_fx.pitch = pitch;
		_fx.PlayOneShot(GetAudioClip(clipName), volume);
	}

	IEnumerator PlayDelayed(string clipName, float volume, float pitch, float delay, bool ignorePause)
	{
		if (ignorePause)
		{
			yield return new WaitForSecondsRealtime(delay);
		}
		else
		{
			yield return new WaitForSeconds(delay);
		}
		FXPlayOneShot(clipName, volume, pitch, 0f, ignorePause);
	}

	public void PlayRandomFXOneShot(string[] clipNames, float volume = 1f, float pitch = 1f, float delay = 0f, bool ignorePause = false)
	{
		FXPlayOneShot(clipNames[Random.Range(0, clipNames.Length)], volume, pitch, delay, ignorePause);
	}

	public void SetEffectFloat(string parameter, float value)
	{
		if (audioMixer != null)
		{
			audioMixer.SetFloat(parameter, value);
		}
	}

	public void MuteMusic()
	{
		_music.mute = true;
	}

	public void UnMuteMusic()
	{
		_music.mute = false;
	}

	public void MuteFX()
	{
		_fx.mute = true;
	}

	public void UnMuteFX()
	{
		_fx.mute = false;
	}
}
