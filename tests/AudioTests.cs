/*
 * Saves music off and effects on before the start, then checks that the first audio source plays
 * the menu music muted and the second stays unmuted.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Job 9: music and effects follow the player's switches.
/// </summary>
public class AudioTests : EngineTest
{
	[Fact]
	public void MusicAndEffectsStartMutedWhenSwitchedOffAndPlayTheMenuMusic()
	{
		PlayerPrefs.SetInt("MusicEnabled", 0);
		PlayerPrefs.SetInt("SoundFXEnabled", 1);
		StartGame();
		AudioSource[] sources = AudioManager.Instance.GetComponents<AudioSource>();
		Assert.True(sources[0].mute);
		Assert.False(sources[1].mute);
		Assert.True(sources[0].isPlaying);
		Assert.Equal(AudioManager.Instance.basicMusicFile, sources[0].clip.name);
	}
}
