using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps its object across loads, one per object name: an object whose name is already kept
/// destroys itself at once. _LoadedSingletons lists the names kept (GameManager skips loading
/// the shop scene when its name is there, so the shop scene's root carries this and the scene's
/// name). A kept object takes its name off the list when it goes.
/// </summary>
public class MakeSingleton : MonoBehaviour
{
	public static List<string> _LoadedSingletons = new List<string>();

	private bool m_Kept;

	void Awake()
	{
		if (_LoadedSingletons.Contains(name))
		{
			DestroyImmediate(gameObject);
			return;
		}
		_LoadedSingletons.Add(name);
		m_Kept = true;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if (m_Kept)
			_LoadedSingletons.Remove(name);
	}
}
