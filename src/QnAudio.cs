using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music, ambient loop and sound effects by name, on AudioSources of its own GameObject. Clips come
/// from Resources "Audio/&lt;name&gt;"; a missing clip still keeps the name and the playing state.
/// </summary>
public class QnAudio : TGlobalSingleton<QnAudio>
{
	public AudioSource VideoSource { get; private set; }

	private AudioSource _music;
	private AudioSource _ambient;
	private Dictionary<string, AudioSource> _effects = new Dictionary<string, AudioSource>();
	// Last start of each effect, until it is stopped.
	private Dictionary<string, float> _effectStartTimes = new Dictionary<string, float>();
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

	private void Awake()
	{
		_music = gameObject.AddComponent<AudioSource>();
		_music.loop = true;
		_ambient = gameObject.AddComponent<AudioSource>();
		_ambient.loop = true;
		VideoSource = gameObject.AddComponent<AudioSource>();
	}

	public void OnLevelLoaded(string sceneName)
	{
		Debug.Log("Audio: level loaded " + sceneName);
	}

#region Music
	public void PlayMusic(string name)
	{
		StopFade(_music);
		_musicName = name;
		_music.clip = Resources.Load<AudioClip>("Audio/" + name);
		_music.volume = _musicVolume * _musicSettingVolume;
		_music.Play();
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
		return _musicPlaying && (_music.clip == null || _music.isPlaying);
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
		Fade(_music, _musicVolume * _musicSettingVolume, time, false);
	}
#endregion

#region Ambient
	public void PlayAmbient(string name)
	{
		StopFade(_ambient);
		_ambientName = name;
		_ambient.clip = Resources.Load<AudioClip>("Audio/" + name);
		_ambient.volume = _ambientVolume;
		_ambient.Play();
		_ambientPlaying = true;
	}

	/// <summary>
	/// Fades the ambient out over the time and stops it. Its name is cleared at once.
	/// </summary>
	public void StopAmbient(float time)
	{
		_ambientName = "";
		_ambientPlaying = false;
		Fade(_ambient, 0.0f, time, true);
	}

	public void RewindAmbient(float time)
	{
		_ambient.time = time;
	}

	public void SetAmbientVolume(float volume, float time)
	{
		_ambientVolume = volume;
		if (_ambientPlaying)
		{
			Fade(_ambient, volume, time, false);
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
		if (!_effects.TryGetValue(name, out source))
		{
			source = gameObject.AddComponent<AudioSource>();
			source.clip = Resources.Load<AudioClip>("Audio/" + name);
			_effects[name] = source;
		}

		float lastStart;
		if (_effectStartTimes.TryGetValue(name, out lastStart) && Time.time - lastStart < minInterval)
		{
			return;
		}
		_effectStartTimes[name] = Time.time;

		source.loop = loop;
		source.pitch = pitch;
		source.volume = volume * _sfxVolume;
		source.mute = _sfxVolume <= 0.0f;
		source.Play();
	}

	public void StopEffect(string name)
	{
		AudioSource source;
		if (_effects.TryGetValue(name, out source))
		{
			source.Stop();
		}
		_effectStartTimes.Remove(name);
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
			StopCoroutine(fade);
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
