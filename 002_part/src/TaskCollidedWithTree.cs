/*
 * Counts "HitTree" messages toward m_TreesToHit and reports each hit as percent progress, ignoring
 * hits once the target is met or while the task is inactive.
 */
using UnityEngine;

public class TaskCollidedWithTree : Task
{
	public int m_TreesToHit = 5;

	private int m_TreesHitSoFar;

	protected override void Start()
	{
		base.Start();
		this.m_TreesHitSoFar = Mathf.RoundToInt(this.m_Progress * this.m_TreesToHit * 0.01f);
	}

	private void OnEnable()
	{
		Messenger.AddListener(base.gameObject, "HitTree", new Callback(this.OnHitTree));
	}

	private void OnDisable()
	{
		Messenger.RemoveListener(base.gameObject, "HitTree", new Callback(this.OnHitTree));
	}

	private void OnHitTree()
	{
		if (this.m_TreesHitSoFar >= this.m_TreesToHit || !base.IsActive())
		{
			return;
		}
		this.m_TreesHitSoFar++;
		// For example, 3 of 5 trees reports 60, and a target of zero or less reports 100.
		this.m_Progress = ((this.m_TreesToHit <= 0) ? 100f : (this.m_TreesHitSoFar * 100f / this.m_TreesToHit));
		Messenger<int, float>.BroadcastToAllListeners("TaskUpdate", ref this.m_Task, ref this.m_Progress);
	}
}
