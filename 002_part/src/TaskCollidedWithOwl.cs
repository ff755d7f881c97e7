/*
 * Counts "HitGroup" messages whose group string equals m_Group toward m_OwlsToHit, reporting
 * percent progress until the target is met.
 */
using UnityEngine;

public class TaskCollidedWithOwl : Task
{
	public string m_Group;

	public int m_OwlsToHit = 5;

	private int m_OwlsHitSoFar;

	protected override void Start()
	{
		base.Start();
		// Turns the saved percent back into hits; for example, 60% of 5 gives 3.
		this.m_OwlsHitSoFar = Mathf.RoundToInt(this.m_Progress * this.m_OwlsToHit * 0.01f);
	}

	private void OnEnable()
	{
		Messenger<string>.AddListener(base.gameObject, "HitGroup", new Callback<string>(this.OnHitOwl));
	}

	private void OnDisable()
	{
		Messenger<string>.RemoveListener(base.gameObject, "HitGroup", new Callback<string>(this.OnHitOwl));
	}

	private void OnHitOwl(ref string hitGroup)
	{
		// Hits on other groups, hits while the task is inactive, and hits after the target is met
		// are all ignored.
		if (this.m_OwlsHitSoFar >= this.m_OwlsToHit || !base.IsActive() || this.m_Group != hitGroup)
		{
			return;
		}
		this.m_OwlsHitSoFar++;
		this.m_Progress = ((this.m_OwlsToHit <= 0) ? 100f : (this.m_OwlsHitSoFar * 100f / this.m_OwlsToHit));
		Messenger<int, float>.BroadcastToAllListeners("TaskUpdate", ref this.m_Task, ref this.m_Progress);
	}
}
