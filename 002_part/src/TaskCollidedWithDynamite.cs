/*
 * Counts "HitDynamite" messages toward m_DynamiteToHit and reports the share as percent progress,
 * stopping once the target is reached.
 */
using UnityEngine;

public class TaskCollidedWithDynamite : Task
{
	public int m_DynamiteToHit = 5;

	private int m_DynamiteHitSoFar;

	protected override void Start()
	{
		base.Start();
		// Restores the count from the saved percent: 40% of 5 is RoundToInt(2.0) = 2 hits.
		this.m_DynamiteHitSoFar = Mathf.RoundToInt(this.m_Progress * this.m_DynamiteToHit * 0.01f);
	}

	private void OnEnable()
	{
		Messenger.AddListener(base.gameObject, "HitDynamite", new Callback(this.OnHitDynamite));
	}

	private void OnDisable()
	{
		Messenger.RemoveListener(base.gameObject, "HitDynamite", new Callback(this.OnHitDynamite));
	}

	private void OnHitDynamite()
	{
		if (this.m_DynamiteHitSoFar >= this.m_DynamiteToHit || !base.IsActive())
		{
			return;
		}
		this.m_DynamiteHitSoFar++;
		// A target of zero or less reports 100 at once.
		this.m_Progress = ((this.m_DynamiteToHit <= 0) ? 100f : (this.m_DynamiteHitSoFar * 100f / this.m_DynamiteToHit));
		Messenger<int, float>.BroadcastToAllListeners("TaskUpdate", ref this.m_Task, ref this.m_Progress);
	}
}
