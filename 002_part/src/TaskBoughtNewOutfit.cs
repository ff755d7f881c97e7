/*
 * Completes its task in one step: any "BoughtOutfit" message while the task is active sets
 * progress to 100 and reports it.
 */
using UnityEngine;

public class TaskBoughtNewOutfit : Task
{
	private void OnEnable()
	{
		Messenger.AddListener(base.gameObject, "BoughtOutfit", new Callback(this.OnBoughtOutfit));
	}

	private void OnDisable()
	{
		Messenger.RemoveListener(base.gameObject, "BoughtOutfit", new Callback(this.OnBoughtOutfit));
	}

	private void OnBoughtOutfit()
	{
		if (!base.IsActive())
		{
			return;
		}
		this.m_Progress = 100f;
		Messenger<int, float>.BroadcastToAllListeners("TaskUpdate", ref this.m_Task, ref this.m_Progress);
	}
}
