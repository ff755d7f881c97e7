/*
 * Shows the player's current rank name, refreshed at Start and on each "GameOver". It asks for the
 * total goal score, passes it to "GetNextRank", and displays the rank written back into the ref
 * struct.
 */
using UnityEngine;


public class CurrentRankListener : MonoBehaviour
{
    private SpriteText _text;

    void Awake()
    {
        _text = GetComponent<SpriteText>();
    }

    void Start()
    {
        UpdateRank();
    }
	
	void OnEnable()
	{
		Messenger<float, int>.AddListener(gameObject, "GameOver", OnGameOver);
	}
	
	void OnDisable()
	{
		Messenger<float, int>.RemoveListener(gameObject, "GameOver", OnGameOver);
	}
	
	void OnGameOver(ref float Distance, ref int Nuts)
	{
		UpdateRank();
	}
	
	void UpdateRank()
	{
		if (null != _text)
		{
			int score = 0;
			Messenger<int>.BroadcastToAllListeners("GetTotalGoalScore", ref score);
	        PlayerRankListener.SRank prevRank = new PlayerRankListener.SRank();
	        int progressIntoNextRank = 0;
	        Messenger<int, PlayerRankListener.SRank, int>.BroadcastToAllListeners("GetNextRank", ref score, ref prevRank, ref progressIntoNextRank);
			// Compared first so the text is only reassigned when the rank name actually changes.
			if (_text.Text != prevRank.name)
				_text.Text = prevRank.name;
		}
	}
}
