// Stand-in for Unity's audio (UnityEngine AudioClip and AudioSource, UnityEngine.Audio mixers): settings kept, playing recorded, no sound.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Seconds.
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		public float pitch = 1f;
		public float volume = 1f;
		public bool mute;
		public AudioMixerGroup outputAudioMixerGroup;

		[System.NonSerialized]
		bool playing;

		public bool isPlaying
		{
			get { return playing; }
		}

		// A disabled source or one on an inactive object does not play, as in Unity.
		public void Play()
		{
			if (isActiveAndEnabled)
			{
				playing = true;
			}
		}

		public void Stop()
		{
			playing = false;
		}

		// A one-shot leaves the source's clip and state alone; with no sound there is nothing else to do.
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
	}

	public class AudioMixer : Object
	{
		public List<AudioMixerGroup> groups = new List<AudioMixerGroup>();

		// The exposed parameters set so far.
		Dictionary<string, float> parameters = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			parameters[name] = value;
			return true;
		}

		// The groups whose name contains the last part of the path. The stand-in's mixer has every group it is
		// asked for: a name no group has gets a new group of that name.
		public AudioMixerGroup[] FindMatchingGroups(string subPath)
		{
			string wanted = subPath ?? "";
			int slash = wanted.LastIndexOf('/');
			if (slash >= 0)
			{
				wanted = wanted.Substring(slash + 1);
			}
			List<AudioMixerGroup> found = new List<AudioMixerGroup>();
			foreach (AudioMixerGroup group in groups)
			{
				if (group != null && group.name.IndexOf(wanted, System.StringComparison.OrdinalIgnoreCase) >= 0)
				{
					found.Add(group);
				}
			}
			if (found.Count == 0)
			{
				AudioMixerGroup group = new AudioMixerGroup();
				group.name = wanted;
				groups.Add(group);
				found.Add(group);
			}
			return found.ToArray();
		}
	}
}
