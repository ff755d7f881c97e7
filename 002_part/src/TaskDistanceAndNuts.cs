/*
 * Tracks a task that needs m_NutsRequired grabbed nuts and m_DistanceToTravel of travel.
 * "GrabbedNut" messages raise a nut count, and a coroutine polls the distance every tenth of a
 * second. Progress stays at 0 until enough nuts are held, then shows the distance share.
 */
using System.Collections;
using UnityEngine;

public class TaskDistanceAndNuts : Task
{
	public float m_DistanceToTravel = 1000f;

	public int m_Type = 1;

	public int m_NutsRequired;

	private int m_Count;

	private float m_DistanceTraveled;

	private float m_LastDistance;

	protected override void Start()
	{
		base.Start();
		// Unlike the counting tasks, Start resets the nut count and distance instead of restoring
		// them from saved progress.
		this.m_Count = 0;
		this.m_DistanceTraveled = 0f;
		base.StartCoroutine(this.CheckDistance());
	}

	private void OnEnable()
	{
		Messenger<int, int>.AddListener(base.gameObject, "GrabbedNut", new Callback<int, int>(this.OnGrabbedNut));
	}

	private void OnDisable()
	{
		Messenger<int, int>.RemoveListener(base.gameObject, "GrabbedNut", new Callback<int, int>(this.OnGrabbedNut));
	}

	private void OnGrabbedNut(ref int type, ref int val)
	{
		if (!base.IsActive() || this.m_Count >= this.m_NutsRequired)
		{
			return;
		}
		// Each counted nut notifies goal listeners for goal-type tasks, up to m_NutsRequired
		// times.
		base.GoalCountUpdate();
		this.m_Count++;
	}

	private IEnumerator CheckDistance()
	{
		for (;;)
		{
			float distance = 0f;
			Messenger<float>.BroadcastToAllListeners("GetDistanceTraveled", ref distance);
			float deltaDistance = distance - this.m_LastDistance;
			this.m_LastDistance = distance;
			if (!Mathf.Approximately(deltaDistance, 0f))
			{
				if (base.IsActive())
				{
					this.m_DistanceTraveled += deltaDistance;
					if (this.m_DistanceTraveled > this.m_DistanceToTravel)
					{
						this.m_DistanceTraveled = this.m_DistanceToTravel;
					}
					// For example, 400 of 1000 gives 40, but it is reported as 0 while fewer nuts
					// than required have been grabbed.
					this.m_Progress = this.m_DistanceTraveled * 100f / this.m_DistanceToTravel;
					if (this.m_Count < this.m_NutsRequired)
					{
						this.m_Progress = 0f;
					}
					Messenger<int, float>.BroadcastToAllListeners("TaskUpdate", ref this.m_Task, ref this.m_Progress);
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
	}
}
