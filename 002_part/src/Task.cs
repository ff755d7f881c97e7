/*
 * Base for task trackers. Start fetches the task record for m_Task through a "GetTask" broadcast
 * and seeds m_Progress from it. A matching "TaskNeedsRefresh" reruns the overridden Start.
 * Subclasses report percent progress through "TaskUpdate".
 */
using System;
using UnityEngine;

public class Task : MonoBehaviour
{
	public int m_Task;

	protected float m_Progress;

	protected TaskListener.STask m_FullTask;

	protected virtual void Awake()
	{
		Messenger<int>.AddListener(base.gameObject, "TaskNeedsRefresh", new Callback<int>(this.OnTaskNeedsRefresh));
	}

	protected virtual void OnDestroy()
	{
		Messenger<int>.RemoveListener(base.gameObject, "TaskNeedsRefresh", new Callback<int>(this.OnTaskNeedsRefresh));
	}

	protected virtual void Start()
	{
		Messenger<int, TaskListener.STask>.BroadcastToAllListeners("GetTask", ref this.m_Task, ref this.m_FullTask);
		this.m_Progress = this.m_FullTask.progress;
	}

	protected void OnTaskNeedsRefresh(ref int task)
	{
		if (task == this.m_Task)
		{
			this.Start();
		}
	}

	public bool IsActive()
	{
		// Starting at true means the task counts as active when no listener answers.
		bool result = true;
		Messenger<int, bool>.BroadcastToAllListeners("IsTaskActive", ref this.m_Task, ref result);
		return result;
	}

	protected void GoalCountUpdate()
	{
		if (this.m_FullTask != null && this.m_FullTask.type == TaskListener.STask.ETaskType.GOAL)
		{
			Messenger.BroadcastToAllListeners("GoalCountUpdate");
		}
	}
}
