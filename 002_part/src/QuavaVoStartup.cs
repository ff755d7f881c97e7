/*
 * Holds the startup screen for at least m_MinimumDelay seconds and, when a start scene is set,
 * until EndAPI:PreloadComplete arrives, then loads that scene. Both events call Proceed, which
 * returns until both flags are set, so whichever finishes last starts the load. m_Init stops a
 * re-enable from starting a second timer.
 */
using System.Collections;
using UnityEngine;

public class QuavaVoStartup : MonoBehaviour
{
	bool m_Init = false;
	public string m_StartScene = string.Empty;
	public int m_MinimumDelay = 5;

	// Use this for initialization
	void OnEnable()
	{
		if (!m_Init)
		{
			if (!string.IsNullOrEmpty(m_StartScene))
			{
				Messenger.AddListener(gameObject, "EndAPI:PreloadComplete", OnPreloadComplete);
			}
			else
			{
				// With no start scene the preload counts as done, and Proceed then loads nothing.
				m_PreloadComplete = true;
			}

			StartCoroutine("StartDelay");
			m_Init = true;
		}
	}

	bool m_DelayElapsed = false;
	bool m_PreloadComplete = false;

	IEnumerator StartDelay()
	{
		yield return new WaitForSeconds(m_MinimumDelay);

		Debug.Log("delay elapsed");

		m_DelayElapsed = true;

		Proceed();
	}

	void OnPreloadComplete()
	{
		Messenger.RemoveListener(gameObject, "EndAPI:PreloadComplete", OnPreloadComplete);

		m_PreloadComplete = true;

		Debug.Log("preload complete");

		Proceed();
	}

	void Proceed()
	{
		if (!m_DelayElapsed) return;
		if (!m_PreloadComplete) return;

		// start the game!
		if (!string.IsNullOrEmpty(m_StartScene)) 
			Application.LoadLevel(m_StartScene);
	}
}
