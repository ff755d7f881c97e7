/*
 * Adds up travel toward m_DistanceToTravel by polling "GetDistanceTraveled" every tenth of a
 * second and reporting the clamped share as percent progress.
 */
using System.Collections;
using UnityEngine;

public class TaskDistanceTraveled : Task
{
	public float m_DistanceToTravel = 1000f;

	private float m_DistanceTraveled;

	private float m_LastDistance;

	protected override void Start()
	{
		base.Start();
		// The saved percent becomes distance again: 25% of 1000 is 250.
		this.m_DistanceTraveled = this.m_Progress * this.m_DistanceToTravel * 0.01f;
		// A refresh runs Start again; the earlier check stops, so only one polls.
		base.StopAllCoroutines();
		base.StartCoroutine(this.CheckDistance());
	}

	private IEnumerator CheckDistance()
	{
		for (;;)
		{
			float distance = 0f;
			Messenger<float>.BroadcastToAllListeners("GetDistanceTraveled", ref distance);
			float deltaDistance = distance - this.m_LastDistance;
			this.m_LastDistance = distance;
			// Zero changes and inactive periods are skipped, but m_LastDistance still moves, so
			// they are not counted later.
			if (Mathf.Abs(deltaDistance) > float.Epsilon && base.IsActive())
			{
				this.m_DistanceTraveled += deltaDistance;
				if (this.m_DistanceTraveled > this.m_DistanceToTravel)
				{
					this.m_DistanceTraveled = this.m_DistanceToTravel;
				}
				this.m_Progress = this.m_DistanceTraveled * 100f / this.m_DistanceToTravel;
				Messenger<int, float>.BroadcastToAllListeners("TaskUpdate", ref this.m_Task, ref this.m_Progress);
			}
			yield return new WaitForSeconds(0.1f);
		}
	}
}
