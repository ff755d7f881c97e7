/*
 * Tracks distance covered since the last nut grab. A coroutine polls "GetDistanceTraveled" every
 * tenth of a second and adds each change, while each "GrabbedNut" on an active task resets the run
 * to zero. Progress is that run as a clamped share of m_DistanceToTravel.
 */
using System.Collections;
using UnityEngine;

public class TaskDistanceWithoutNuts : Task
{
	public float m_DistanceToTravel = 1000f;

	private float m_DistanceSinceLastNut;

	private float m_LastDistance;

	protected override void Start()
	{
		base.Start();
		this.m_DistanceSinceLastNut = this.m_Progress * this.m_DistanceToTravel * 0.01f;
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
		if (!base.IsActive())
		{
			return;
		}
		// Re-reading the current distance into m_LastDistance makes the next poll measure only
		// from the grab point.
		Messenger<float>.BroadcastToAllListeners("GetDistanceTraveled", ref this.m_LastDistance);
		this.m_DistanceSinceLastNut = 0f;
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
					this.m_DistanceSinceLastNut += deltaDistance;
					if (this.m_DistanceSinceLastNut > this.m_DistanceToTravel)
					{
						this.m_DistanceSinceLastNut = this.m_DistanceToTravel;
					}
					// For example, 600 since the last nut out of 1000 reports 60, and a grab drops
					// it back toward 0.
					this.m_Progress = this.m_DistanceSinceLastNut * 100f / this.m_DistanceToTravel;
					Messenger<int, float>.BroadcastToAllListeners("TaskUpdate", ref this.m_Task, ref this.m_Progress);
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
	}
}
