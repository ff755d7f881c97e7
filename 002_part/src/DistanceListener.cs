/*
 * Writes a distance in metres into a SpriteText, with the sources chosen by inspector flags. It
 * can poll "GetDistanceTraveled" every 0.1 seconds, refresh when the world pauses, or refresh on
 * "GameOver". On game over it shows either the run distance carried by the message or, with
 * _ShowLongest, the longest flight read from "GetStats".
 */
using UnityEngine;
using System.Collections;


public class DistanceListener : MonoBehaviour
{
	public bool _UpdateEveryFrame = false;
	public bool _UpdateOnPause = false;
	public bool _UpdateOnGameOver = true;
	public bool _ShowLongest = false;
	
	private float _UpdateRate = 0.1f;
	
    private SpriteText _Text;

    void Awake()
    {
        _Text = GetComponent<SpriteText>();
		// The flag is read only here, so setting it after Awake does not start polling.
		if (_UpdateEveryFrame)
			StartCoroutine(UpdateDistanceRoutine());
    }

    void OnEnable()
    {
		if (_UpdateOnPause)
        	Messenger<bool>.AddListener(gameObject, "PauseWorld", OnPauseWorld);
		if (_UpdateOnGameOver)
			Messenger<float, int>.AddListener(gameObject, "GameOver", OnGameOver);
    }

    void OnDisable()
    {
		if (_UpdateOnPause)
        	Messenger<bool>.RemoveListener(gameObject, "PauseWorld", OnPauseWorld);
		if (_UpdateOnGameOver)
			Messenger<float, int>.RemoveListener(gameObject, "GameOver", OnGameOver);
    }

	void OnPauseWorld(ref bool Pause)
	{
		if (Pause)
        	UpdateText(GetDistance());
	}
	
	void OnGameOver(ref float Distance, ref int Nuts)
	{
		// Deferred so the stats query runs after this message has finished dispatching.
		if (_ShowLongest)
			Invoke("ShowLongest", 0.001f);
		else
			UpdateText((int)Distance);
	}
	
	void ShowLongest()
	{
		GameModeFlight.TrackedStats stats = null;
		Messenger<GameModeFlight.TrackedStats>.BroadcastToAllListeners("GetStats", ref stats);
		if (null != stats)
			UpdateText((int)stats.m_LongestFlight);
	}

    void UpdateText(int Distance)
    {
        // N0 adds group separators and drops decimals, so 12345 shows as "12,345m" in an English
        // culture.
        string text = Distance.ToString("N0") + "m";
		if (_Text.text != text)
        	_Text.Text = text;
    }
	
	IEnumerator UpdateDistanceRoutine()
	{
		while (true)
		{
			UpdateText(GetDistance());
			yield return new WaitForSeconds(_UpdateRate);
		}
	}
	
	int GetDistance()
	{
		float distance = 0.0f;
        Messenger<float>.BroadcastToAllListeners("GetDistanceTraveled", ref distance);
		// The cast truncates toward zero, so 99.9 displays as 99m.
		return (int)distance;
	}
}
