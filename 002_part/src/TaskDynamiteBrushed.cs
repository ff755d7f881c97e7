/*
 * Counts "BrushedDynamite" messages toward m_Required, sending a goal count update and percent
 * progress for each counted brush until the target is met.
 */
using UnityEngine;

public class TaskDynamiteBrushed : Task
{
	public int m_Required;

	private int m_Count;

	protected override void Start()
	{
		base.Start();
		// Turns the saved percent back into a count; for example, 50% of 4 gives 2.
		this.m_Count = Mathf.RoundToInt(this.m_Progress * this.m_Required * 0.01f);
	}

	private void OnEnable()
	{
		Messenger.AddListener(base.gameObject, "BrushedDynamite", new Callback(this.OnBrushedDynamite));
	}

	private void OnDisable()
	{
		Messenger.RemoveListener(base.gameObject, "BrushedDynamite", new Callback(this.OnBrushedDynamite));
	}

	private void OnBrushedDynamite()
	{
		if (!base.IsActive() || this.m_Count >= this.m_Required)
		{
			return;
		}
		base.GoalCountUpdate();
		this.m_Count++;
		// Zero or fewer required reports 100.
		this.m_Progress = ((this.m_Required <= 0) ? 100f : (this.m_Count * 100f / this.m_Required));
		Messenger<int, float>.BroadcastToAllListeners("TaskUpdate", ref this.m_Task, ref this.m_Progress);
	}
}
