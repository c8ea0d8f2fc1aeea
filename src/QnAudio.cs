using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music, ambient loop and sound effects by name, on AudioSources of its own GameObject. Clips come
/// from Resources "Audio/&lt;name&gt;"; a missing clip still keeps the name and the playing state.
/// </summary>
public class QnAudio : TGlobalSingleton<QnAudio>
{
	private AudioSource _music;
	private AudioSource _ambient;
	private AudioSource _video;
	private Dictionary<string, AudioSource> _effects = new Dictionary<string, AudioSource>();
	private Dictionary<string, float> _effectStartTimes = new Dictionary<string, float>();
	private HashSet<string> _startedEffects = new HashSet<string>();
	private Dictionary<AudioSource, Coroutine> _fades = new Dictionary<AudioSource, Coroutine>();

	private string _musicName = "";
	private bool _musicPlaying;
	private string _ambientName = "";
	private bool _ambientPlaying;

	// The player's music setting (0 off, 1 on) and the other volumes.
	private float _musicSettingVolume = 1.0f;
	private float _musicVolume = 1.0f;
	private float _ambientVolume = 1.0f;
	private float _sfxVolume = 1.0f;

	public AudioSource VideoSource
	{
		get
		{
			if (_video == null)
			{
				_video = gameObject.AddComponent<AudioSource>();
			}
			return _video;
		}
	}

	private AudioSource MusicSource
	{
		get
		{
			if (_music == null)
			{
				_music = gameObject.AddComponent<AudioSource>();
				_music.loop = true;
			}
			return _music;
		}
	}

	private AudioSource AmbientSource
	{
		get
		{
			if (_ambient == null)
			{
				_ambient = gameObject.AddComponent<AudioSource>();
				_ambient.loop = true;
			}
			return _ambient;
		}
	}

	public void OnLevelLoaded(string sceneName)
	{
		Debug.Log("Audio: level loaded " + sceneName);
	}

#region Music
	public void PlayMusic(string name)
	{
		StopFade(MusicSource);
		_musicName = name;
		MusicSource.clip = Resources.Load<AudioClip>("Audio/" + name);
		MusicSource.volume = _musicVolume * _musicSettingVolume;
		MusicSource.Play();
		_musicPlaying = true;
	}

	/// <summary>
	/// Plays the named music unless it is already playing.
	/// </summary>
	public void ChangeMusic(string name)
	{
		if (name == _musicName && _musicPlaying)
		{
			return;
		}
		PlayMusic(name);
	}

	public string GetCurrentMusicPlayingName()
	{
		return _musicName;
	}

	public bool IsCurrentMusicPlaying()
	{
		return _musicPlaying && (MusicSource.clip == null || MusicSource.isPlaying);
	}

	/// <summary>
	/// Fades the music to the volume over the time. isSetting true: the volume is the player's
	/// music setting and is remembered; false: a temporary level (ducking) that the setting scales,
	/// so music switched off stays off. The last flag is not used.
	/// </summary>
	public void SetMusicVolume(float volume, float time, bool isSetting, bool unused)
	{
		if (isSetting)
		{
			_musicSettingVolume = volume;
			_musicVolume = 1.0f;
		}
		else
		{
			_musicVolume = volume;
		}
		Fade(MusicSource, _musicVolume * _musicSettingVolume, time, false);
	}
#endregion

#region Ambient
	public void PlayAmbient(string name)
	{
		StopFade(AmbientSource);
		_ambientName = name;
		AmbientSource.clip = Resources.Load<AudioClip>("Audio/" + name);
		AmbientSource.volume = _ambientVolume;
		AmbientSource.Play();
		_ambientPlaying = true;
	}

	/// <summary>
	/// Fades the ambient out over the time and stops it. Its name is cleared at once.
	/// </summary>
	public void StopAmbient(float time)
	{
		_ambientName = "";
		_ambientPlaying = false;
		if (_ambient != null)
		{
			Fade(_ambient, 0.0f, time, true);
		}
	}

	public void RewindAmbient(float time)
	{
		AmbientSource.time = time;
	}

	public void SetAmbientVolume(float volume, float time)
	{
		_ambientVolume = volume;
		if (_ambientPlaying)
		{
			Fade(AmbientSource, volume, time, false);
		}
	}

	public string GetCurrentAmbientPlayingName()
	{
		return _ambientName;
	}
#endregion

#region Effects
	public void SetSFXVolume(float volume)
	{
		_sfxVolume = volume;
		foreach (AudioSource source in _effects.Values)
		{
			source.mute = volume <= 0.0f;
		}
	}

	/// <summary>
	/// Plays an effect on its own source. minInterval: the same effect is not restarted within that
	/// many seconds of its last start (rapid finds do not stack).
	/// </summary>
	public void PlayEffect(string name, bool loop = false, float minInterval = 0.1f, float pitch = 1.0f, float volume = 1.0f)
	{
		AudioSource source;
		if (!_effects.TryGetValue(name, out source) || source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			source.clip = Resources.Load<AudioClip>("Audio/" + name);
			_effects[name] = source;
		}

		float lastStart;
		if (_effectStartTimes.TryGetValue(name, out lastStart) && IsEffectPlaying(name) && Time.time - lastStart < minInterval)
		{
			return;
		}
		_effectStartTimes[name] = Time.time;
		_startedEffects.Add(name);

		source.loop = loop;
		source.pitch = pitch;
		source.volume = volume * _sfxVolume;
		source.mute = _sfxVolume <= 0.0f;
		source.Play();
	}

	public void StopEffect(string name)
	{
		AudioSource source;
		if (_effects.TryGetValue(name, out source) && source != null)
		{
			source.Stop();
		}
		_startedEffects.Remove(name);
	}

	/// <summary>
	/// Whether the named effect was started and not stopped; one with a clip also stops at its end.
	/// </summary>
	public bool IsEffectPlaying(string name)
	{
		AudioSource source;
		if (!_startedEffects.Contains(name) || !_effects.TryGetValue(name, out source) || source == null)
		{
			return false;
		}
		return source.clip == null || source.isPlaying;
	}
#endregion

#region Fades
	private void Fade(AudioSource source, float target, float time, bool stopAtEnd)
	{
		StopFade(source);
		if (time <= 0.0f)
		{
			source.volume = target;
			if (stopAtEnd)
			{
				source.Stop();
			}
			return;
		}
		_fades[source] = StartCoroutine(_Fade(source, target, time, stopAtEnd));
	}

	private void StopFade(AudioSource source)
	{
		Coroutine fade;
		if (_fades.TryGetValue(source, out fade))
		{
			if (fade != null)
			{
				StopCoroutine(fade);
			}
			_fades.Remove(source);
		}
	}

	private IEnumerator _Fade(AudioSource source, float target, float time, bool stopAtEnd)
	{
		float start = source.volume;
		float elapsed = 0.0f;
		while (elapsed < time)
		{
			yield return null;
			elapsed += Time.deltaTime;
			source.volume = Mathf.Lerp(start, target, elapsed / time);
		}
		source.volume = target;
		if (stopAtEnd)
		{
			source.Stop();
		}
		_fades.Remove(source);
	}
#endregion
}
