/*
 * Counts each "GameOver" message as one game toward m_GamesToPlay and reports percent progress;
 * the distance and nut arguments are ignored.
 */
using UnityEngine;

public class TaskGamesPlayed : Task
{
	public int m_GamesToPlay = 3;

	private int m_GamesPlayed;

	protected override void Start()
	{
		base.Start();
		// For example, a saved 67% of 3 games gives RoundToInt(2.01) = 2.
		this.m_GamesPlayed = Mathf.RoundToInt(this.m_Progress * this.m_GamesToPlay * 0.01f);
	}

	private void OnEnable()
	{
		Messenger<float, int>.AddListener(base.gameObject, "GameOver", new Callback<float, int>(this.OnGameOver));
	}

	private void OnDisable()
	{
		Messenger<float, int>.RemoveListener(base.gameObject, "GameOver", new Callback<float, int>(this.OnGameOver));
	}

	private void OnGameOver(ref float DistanceTraveled, ref int numNuts)
	{
		if (this.m_GamesPlayed >= this.m_GamesToPlay || !base.IsActive())
		{
			return;
		}
		this.m_GamesPlayed++;
		// Two of three games reports about 66.7, and zero or fewer games reports 100.
		this.m_Progress = ((this.m_GamesToPlay <= 0) ? 100f : (this.m_GamesPlayed * 100f / this.m_GamesToPlay));
		Messenger<int, float>.BroadcastToAllListeners("TaskUpdate", ref this.m_Task, ref this.m_Progress);
	}
}
