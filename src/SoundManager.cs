/*
 * Central audio player with one AudioSource per Channel value, all on one object created on first
 * use of instance and kept across scene loads. Clips load by name from Resources under
 * Sounds/<channel>/, so PlayButtonSound loads Sounds/SFX/btn. Play handles one-shot sounds and
 * PlayLoop handles looping ones. The shared volume is read from PlayerPrefs when the object is
 * created and saved back whenever it is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {
	public enum Channel {
		BGM =0, SFX,	SFX2,	SFX3,	VOICE
	}
	const float DEFAULT_VOLUME = 1.0f;
	const string VOLUME_KEY = "GameVolume";
	static SoundManager _instance;

	Dictionary<Channel, AudioSource> _channels = new Dictionary<Channel, AudioSource>();

	float _volume = DEFAULT_VOLUME;

	public static SoundManager instance {
		get {
			if (_instance == null) {
				// A SoundManager already in the scene is reused as it is; only a newly created one
				// gets its channels and saved volume set up here.
				_instance = FindObjectOfType (typeof(SoundManager)) as SoundManager;
				if (_instance == null) {
					var obj = new GameObject ("SoundManager");
					DontDestroyOnLoad (obj);
					_instance = obj.AddComponent<SoundManager> ();

					foreach (var channel in Enum.GetValues(typeof(Channel)))
					{
						_instance._channels.Add((Channel)channel, obj.AddComponent<AudioSource>());
					}

					_instance._volume = PlayerPrefs.GetFloat(VOLUME_KEY, DEFAULT_VOLUME);
					foreach (var source in _instance._channels.Values)
						source.volume = _instance._volume;
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Scales the clip by the stored volume times v, and always stops the channel's current sound
	/// first.
	/// </summary>
	public void Play (Channel channel, string filename, float v) {
		if (string.IsNullOrEmpty(filename))
			return;

		Play (channel, Resources.Load<AudioClip> ("Sounds/"+channel +"/" + filename), true, _volume * v);
	}

	public void Play (Channel channel, AudioClip audioClip, bool stopPrev = true, float v = 1.0f) {
		if (audioClip == null)
			return;

		// PlayOneShot layers clips, so passing false for stopPrev lets several sounds overlap on
		// one channel.
		if (stopPrev)
			_channels [channel].Stop ();
		_channels [channel].PlayOneShot (audioClip, v);
	}

	public void Play (Channel channel, string filename) {
		if (string.IsNullOrEmpty(filename))
			return;

		Play (channel, Resources.Load<AudioClip> ("Sounds/"+channel +"/" + filename), true);
	}

	public void PlayLoop (Channel channel, AudioClip audioClip) {
		if (audioClip == null)
			return;

		var audioSource = _channels [channel];
		audioSource.playOnAwake = true;
		audioSource.loop = true;
		audioSource.clip = audioClip;
		audioSource.volume = _volume;
		audioSource.Play ();
	}

	/// <summary>
	/// Skips loading while the channel is playing, so repeated calls don't restart a running loop.
	/// </summary>
	public void PlayLoop (Channel channel, string filename) {
		if (IsPlaying (channel))
			return;

		PlayLoop (channel, Resources.Load<AudioClip> ("Sounds/"+channel +"/" + filename));
	}

	public void Stop (Channel channel) {
		_channels [channel].Stop ();
	}

	public void Mute (Channel channel, bool mute) {
		_channels [channel].mute = mute;
	}

	public bool IsPlaying(Channel channel) {
		return _channels [channel].isPlaying;
	}

	public float volume { 
		get {
			return _volume;
		}
		// Saves the new value right away and applies it to every channel's source.
		set {
			_volume = value;
			PlayerPrefs.SetFloat(VOLUME_KEY, _volume);
			PlayerPrefs.Save ();

			foreach (var channel in Enum.GetValues(typeof(Channel)))
				_channels [(Channel)channel].volume = _volume;
			
		}
	}

	public void PlayButtonSound() {
		Play (Channel.SFX, "btn");
	}
}
