using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sound effects under Resources/Music/Sound by key, such as "jump" or "prop/30005".
/// Each play gets its own object with an AudioSource; a key with no clip plays nothing, and
/// nothing starts while sound is switched off.
/// </summary>
public class MusicManager
{
	private const string PATH = "Music/Sound/";

	private static MusicManager manager;

	private List<AudioSource> sources = new List<AudioSource>();
	private bool soundOn;

	private MusicManager()
	{
		soundOn = SaveDataManager<PlayerDataManager>.Instance.GetSoundOn();
	}

	public static MusicManager GetManager()
	{
		if (manager == null)
		{
			manager = new MusicManager();
		}
		return manager;
	}

	public void Play(string key)
	{
		Play(key, Vector3.zero);
	}

	/// <summary>
	/// The source's object sits at pos and is destroyed when the clip ends.
	/// </summary>
	public void Play(string key, Vector3 pos)
	{
		AudioClip clip = Resources.Load<AudioClip>(PATH + key);
		if (!soundOn || clip == null)
		{
			return;
		}
		AudioSource source = CreateSource(key, clip, pos);
		source.Play();
		Object.Destroy(source.gameObject, clip.length);
	}

	/// <summary>
	/// Always returns the source, so the caller can set its volume, stop it and destroy its
	/// object; it only starts while sound is on and the clip exists.
	/// </summary>
	public AudioSource PlayLoop(string key)
	{
		AudioClip clip = Resources.Load<AudioClip>(PATH + key);
		AudioSource source = CreateSource(key, clip, Vector3.zero);
		source.loop = true;
		if (soundOn && clip != null)
		{
			source.Play();
		}
		return source;
	}

	/// <summary>
	/// Switching sound off also stops what is playing.
	/// </summary>
	public void SetState(bool on)
	{
		soundOn = on;
		if (!on)
		{
			Clear();
		}
	}

	/// <summary>
	/// Stops every sound still playing; the objects stay for their owners or timers to destroy.
	/// </summary>
	public void Clear()
	{
		foreach (AudioSource source in sources)
		{
			if (source != null)
			{
				source.Stop();
			}
		}
	}

	private AudioSource CreateSource(string key, AudioClip clip, Vector3 pos)
	{
		GameObject obj = new GameObject(key);
		obj.transform.position = pos;
		AudioSource source = obj.AddComponent<AudioSource>();
		source.clip = clip;
		// Sources destroyed since (ended, or gone with their scene) are dropped here.
		sources.RemoveAll(s => s == null);
		sources.Add(source);
		return source;
	}
}

// Named by the using directives of CoinsBuyPanel and EnergyBuyPanel; it holds nothing, as
// MusicManager stays in the global namespace for its other callers.
namespace SoundSpace
{
}
