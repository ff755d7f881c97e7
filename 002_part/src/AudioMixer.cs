using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A mix setting placed on an object; scripts hold it in fields and send it to the AudioMixer.
/// </summary>
public class AudioMix : MonoBehaviour
{
}

/// <summary>
/// Keeps which mixes are active and which jukebox track is on. It lives on an object of its own,
/// made on first use and kept across loads, and hears on that object "ActivateAudioMix",
/// "DeactivateAudioMix" (with or without the reset flag) and "AudioJukeboxAdvance" (sent to all).
/// No sound is played.
/// Activations are counted: a mix activated twice is listed twice and stays active until it is
/// deactivated twice, or once with reset, which drops it whatever its count.
/// </summary>
public class AudioMixer : MonoBehaviour
{
	private static GameObject s_MixerObject;

	private List<AudioMix> m_ActiveMixes = new List<AudioMix>();
	private int m_JukeboxTrack;

	public static GameObject GetAudioMixerGameObject()
	{
		if (null == s_MixerObject)
		{
			s_MixerObject = new GameObject("AudioMixer");
			DontDestroyOnLoad(s_MixerObject);
			s_MixerObject.AddComponent<AudioMixer>();
		}
		return s_MixerObject;
	}

	public static bool Exists()
	{
		return null != s_MixerObject;
	}

	/// <summary>
	/// The active mixes, once per activation.
	/// </summary>
	public List<AudioMix> ActiveMixes
	{
		get { return m_ActiveMixes; }
	}

	/// <summary>
	/// The jukebox track index; each "AudioJukeboxAdvance" moves it on by one.
	/// </summary>
	public int JukeboxTrack
	{
		get { return m_JukeboxTrack; }
	}

	void Awake()
	{
		Messenger<AudioMix>.AddListener(gameObject, "ActivateAudioMix", OnActivateAudioMix);
		Messenger<AudioMix>.AddListener(gameObject, "DeactivateAudioMix", OnDeactivateAudioMix);
		Messenger<AudioMix, bool>.AddListener(gameObject, "DeactivateAudioMix", OnDeactivateAudioMix);
		Messenger.AddListener(gameObject, "AudioJukeboxAdvance", OnAudioJukeboxAdvance);
	}

	/// <summary>
	/// Mixes destroyed with the scene that held them are dropped.
	/// </summary>
	void Update()
	{
		m_ActiveMixes.RemoveAll(Mix => null == Mix);
	}

	/// <summary>
	/// A mix field left empty (GameModeFlight sends its field as it is) changes nothing.
	/// </summary>
	void OnActivateAudioMix(ref AudioMix Mix)
	{
		if (null != Mix)
			m_ActiveMixes.Add(Mix);
	}

	void OnDeactivateAudioMix(ref AudioMix Mix)
	{
		m_ActiveMixes.Remove(Mix);
	}

	void OnDeactivateAudioMix(ref AudioMix Mix, ref bool Reset)
	{
		AudioMix Gone = Mix;
		if (Reset)
			m_ActiveMixes.RemoveAll(Active => Active == Gone);
		else
			m_ActiveMixes.Remove(Mix);
	}

	void OnAudioJukeboxAdvance()
	{
		m_JukeboxTrack++;
	}
}
