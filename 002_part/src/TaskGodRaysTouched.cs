/*
 * Counts "TouchedGodRay" messages toward m_Required, sending a goal count update and percent
 * progress for each counted touch until the target is met.
 */
using UnityEngine;

public class TaskGodRaysTouched : Task
{
	public int m_Required;

	private int m_Count;

	protected override void Start()
	{
		base.Start();
		// Rebuilds the count from the saved percent; for example, 100% of 3 gives 3, which blocks
		// further counting.
		this.m_Count = Mathf.RoundToInt(this.m_Progress * this.m_Required * 0.01f);
	}

	private void OnEnable()
	{
		Messenger.AddListener(base.gameObject, "TouchedGodRay", new Callback(this.OnTouchedGodRay));
	}

	private void OnDisable()
	{
		Messenger.RemoveListener(base.gameObject, "TouchedGodRay", new Callback(this.OnTouchedGodRay));
	}

	private void OnTouchedGodRay()
	{
		if (!base.IsActive() || this.m_Count >= this.m_Required)
		{
			return;
		}
		base.GoalCountUpdate();
		this.m_Count++;
		this.m_Progress = ((this.m_Required <= 0) ? 100f : (this.m_Count * 100f / this.m_Required));
		Messenger<int, float>.BroadcastToAllListeners("TaskUpdate", ref this.m_Task, ref this.m_Progress);
	}
}
