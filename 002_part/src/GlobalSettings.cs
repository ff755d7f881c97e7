using UnityEngine;

/// <summary>
/// Settings for the whole game, on an object of their own kept across loads: whether all audio
/// and whether the music are muted. It answers on that object "GetIsAudioMuted",
/// "GetIsMusicMuted", "ToggleIsAudioMuted" and "ToggleIsMusicMuted". The flags are kept in
/// PlayerPrefs, so they survive a relaunch.
/// </summary>
public class GlobalSettings : MonoBehaviour
{
	private static GameObject s_SettingsObject;

	private bool m_AudioMuted;
	private bool m_MusicMuted;

	public static void SetUpGlobalGameSettingsGameObject()
	{
		GetGlobalSettingsGameObject();
	}

	public static GameObject GetGlobalSettingsGameObject()
	{
		if (null == s_SettingsObject)
		{
			s_SettingsObject = new GameObject("GlobalSettings");
			DontDestroyOnLoad(s_SettingsObject);
			s_SettingsObject.AddComponent<GlobalSettings>();
		}
		return s_SettingsObject;
	}

	void Awake()
	{
		m_AudioMuted = PlayerPrefs.GetInt("AudioMuted", 0) != 0;
		m_MusicMuted = PlayerPrefs.GetInt("MusicMuted", 0) != 0;
		Messenger<bool>.AddListener(gameObject, "GetIsAudioMuted", OnGetIsAudioMuted);
		Messenger<bool>.AddListener(gameObject, "GetIsMusicMuted", OnGetIsMusicMuted);
		Messenger.AddListener(gameObject, "ToggleIsAudioMuted", OnToggleIsAudioMuted);
		Messenger.AddListener(gameObject, "ToggleIsMusicMuted", OnToggleIsMusicMuted);
	}

	void OnGetIsAudioMuted(ref bool Muted)
	{
		Muted = m_AudioMuted;
	}

	void OnGetIsMusicMuted(ref bool Muted)
	{
		Muted = m_MusicMuted;
	}

	void OnToggleIsAudioMuted()
	{
		m_AudioMuted = !m_AudioMuted;
		PlayerPrefs.SetInt("AudioMuted", m_AudioMuted ? 1 : 0);
	}

	void OnToggleIsMusicMuted()
	{
		m_MusicMuted = !m_MusicMuted;
		PlayerPrefs.SetInt("MusicMuted", m_MusicMuted ? 1 : 0);
	}
}
