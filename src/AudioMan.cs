using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sound effects, loaded by name from Resources/Audio, one-shot on the
/// AudioSource of this object, so the menu's mute (which sets every source's volume) reaches them.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioMan : MonoBehaviour
{
	const string CLIP_FOLDER = "Audio/";

	static AudioMan _instance;

	AudioSource _source;
	Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>(); // Loaded clips by name

	void Awake()
	{
		_instance = this;
		_source = GetComponent<AudioSource>();
	}

	public static void Play(string clipName)
	{
		Play(clipName, 1f);
	}

	/// <summary>
	/// Plays the clip once at that volume scale (further scaled by the source's volume). A missing
	/// AudioMan or an unknown clip is logged, not thrown.
	/// </summary>
	public static void Play(string clipName, float volume)
	{
		if (_instance == null)
		{
			_instance = FindObjectOfType<AudioMan>();
		}

		if (_instance == null)
		{
			Debug.LogWarning("AudioMan: no AudioMan in the scene to play " + clipName);
			return;
		}

		_instance.PlayClip(clipName, volume);
	}

	void PlayClip(string clipName, float volume)
	{
		AudioClip clip;
		if (!_clips.TryGetValue(clipName, out clip))
		{
			clip = Resources.Load<AudioClip>(CLIP_FOLDER + clipName);
			if (clip != null)
			{
				_clips[clipName] = clip;
			}
		}

		if (clip == null)
		{
			Debug.LogWarning("AudioMan: unknown clip " + CLIP_FOLDER + clipName);
			return;
		}

		_source.PlayOneShot(clip, volume);
	}
}
