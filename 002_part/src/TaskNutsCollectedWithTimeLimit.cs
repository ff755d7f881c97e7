/*
 * Counts nut pickups like the plain nut task, but each matching pickup must come within
 * m_TimeLimitForEach seconds of the last one. A coroutine counts down that window and, when it
 * runs out, resets the count and the progress to 0, while pause messages freeze the countdown.
 */
using UnityEngine;
using System.Collections;

public class TaskNutsCollectedWithTimeLimit : Task {
  public int m_Required;
  public bool m_Exclusively;
  public float m_TimeLimitForEach;
  private int m_Count;
  private float m_TimeRemainingToCollect;
  private bool m_CheckingTimeLimit;
  private bool m_Paused;
  public int m_Type = 1;

  protected override void Start() {
    base.Start();
    m_Count = Mathf.RoundToInt(m_Progress * m_Required * 0.01f);
  }

  private void OnEnable()
  {
    Messenger<int, int>.AddListener(gameObject, "GrabbedNut", OnGrabbedNut);
    Messenger<bool>.AddListener(gameObject, "PauseWorld", OnPauseWorld);
  }

  private void OnDisable()
  {
    Messenger<int, int>.RemoveListener(gameObject, "GrabbedNut", OnGrabbedNut);
    Messenger<bool>.RemoveListener(gameObject, "PauseWorld", OnPauseWorld);
  }
  
  private void OnGrabbedNut(ref int type, ref int val)
  {
    if (!IsActive())
      return;
      
    if (m_Count >= m_Required)
      return;

    if (m_Type == 0)
    {
      m_Count+=val;
      if (m_Count > m_Required)
      {
        m_Count = m_Required;
      }
    }
    else
    {
      if (type != m_Type)
      {
        if (m_Exclusively && m_Count != 0)
        {
          m_Count = 0;
        }
        else
          return;
      }
      else
      {
        GoalCountUpdate();
        m_Count++;
      }
    }
    
    // Update timer
    if (m_Count < m_Required)
    {
      // Each pickup that leaves the goal unmet refills the window, including a reset caused by a
      // wrong-type pickup. Only one coroutine runs at a time, tracked by m_CheckingTimeLimit.
      if (m_TimeLimitForEach > 0f)
      {
        m_TimeRemainingToCollect = m_TimeLimitForEach;
        if (!m_CheckingTimeLimit)
        {
          StartCoroutine(CheckTimeLimit());
        }
      }
    }
    
    m_Progress = m_Required > 0 ? m_Count * 100f / m_Required : 100f;
    Messenger<int, float>.BroadcastToAllListeners("TaskUpdate", ref m_Task, ref m_Progress);
  }
  
  /// <summary>
  /// Samples Time.time about every 0.033 seconds; while paused it keeps sampling but subtracts
  /// nothing, so paused time is not charged. It stops when the task goes inactive, the goal is met
  /// or the time runs out.
  /// </summary>
  private IEnumerator CheckTimeLimit()
  {
    float LastTime = Time.time;
    m_CheckingTimeLimit = true;
    while ( IsActive() && m_Count < m_Required )
    {
      float curTime = Time.time;
      float deltaTime = curTime - LastTime;
      LastTime = curTime;
      if ( !m_Paused )
      {
        m_TimeRemainingToCollect -= deltaTime;
        if ( m_TimeRemainingToCollect < float.Epsilon )
        {
          // Failed time limit
          m_Count = 0;
          // OnTaskUpdate stores this 0 as the task's progress.
          m_Progress = 0f;
          Messenger<int, float>.BroadcastToAllListeners("TaskUpdate", ref m_Task, ref m_Progress);
          break;
        }
      }
      yield return new WaitForSeconds(0.033f);
    }
    m_CheckingTimeLimit = false;
  }
  
  private void OnPauseWorld(ref bool pause)
  {
    m_Paused = pause;
  }
}
