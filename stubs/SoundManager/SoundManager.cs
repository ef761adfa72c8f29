// Stand-in for the SoundManager asset: plain audio sources on one kept object, with the music and effects volumes and mutes applied to them.
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	static SoundManager instance;
	static float volume = 1f, musicVolume = 1f, sfxVolume = 1f;
	static bool musicMuted, sfxMuted;

	AudioSource music;
	readonly List<AudioSource> sfx = new List<AudioSource>();

	static SoundManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("SoundManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<SoundManager>();
			}
			return instance;
		}
	}

	// Plays the level's music, looped. There are no sound files: each sound is a one-second clip named after it.
	public static void PlayConnection(string levelName, bool option, int index)
	{
		SoundManager m = Instance;
		if (m.music == null) m.music = m.gameObject.AddComponent<AudioSource>();
		Play(m.music, levelName, true);
		Set(m.music, musicVolume, musicMuted);
	}

	public static AudioSource PlaySFX(string clipName, bool loop)
	{
		SoundManager m = Instance;
		AudioSource source = m.sfx.Find(s => !s.isPlaying);
		if (source == null)
		{
			source = m.gameObject.AddComponent<AudioSource>();
			m.sfx.Add(source);
		}
		Play(source, clipName, loop);
		Set(source, sfxVolume, sfxMuted);
		return source;
	}

	static void Play(AudioSource source, string clipName, bool loop)
	{
		source.clip = new AudioClip { name = clipName, length = 1f };
		source.loop = loop;
		source.Play();
	}

	public static void SetVolume(float value) { volume = value; Apply(); }
	public static void SetVolumeMusic(float value) { musicVolume = value; Apply(); }
	public static void SetVolumeSFX(float value) { sfxVolume = value; Apply(); }
	public static void MuteMusic(bool mute) { musicMuted = mute; Apply(); }
	public static void MuteSFX(bool mute) { sfxMuted = mute; Apply(); }

	static void Apply()
	{
		if (instance == null) return;
		if (instance.music != null) Set(instance.music, musicVolume, musicMuted);
		foreach (AudioSource s in instance.sfx) Set(s, sfxVolume, sfxMuted);
	}

	static void Set(AudioSource source, float channelVolume, bool mute)
	{
		source.volume = volume * channelVolume;
		source.mute = mute;
	}
}
