/*
 * Counts helmet activations toward m_Required, which defaults to 1, and reports the progress
 * through "TaskUpdate", ignoring them while the task is inactive.
 */
using UnityEngine;

public class TaskUseHelmet : Task {
  private int m_Count;
  public int m_Required = 1;

  protected override void Start() {
    base.Start();
    m_Count = Mathf.RoundToInt(m_Progress * m_Required * 0.01f);
  }

  private void OnEnable()
  {
    Messenger.AddListener(gameObject, "ActivateHelmet", OnActivateHelmet);
  }

  private void OnDisable()
  {
    Messenger.RemoveListener(gameObject, "ActivateHelmet", OnActivateHelmet);
  }
  
  private void OnActivateHelmet()
  {
    if (!IsActive())
      return;
      
    // A required count of 0 or less turns off the cap, so every activation reports 100.
    if (m_Required > 0 && m_Count >= m_Required)
      return;
      
    GoalCountUpdate();
    m_Count++;
    m_Progress = m_Required > 0 ? m_Count * 100f / m_Required : 100f;
    Messenger<int, float>.BroadcastToAllListeners("TaskUpdate", ref m_Task, ref m_Progress);
  }
}
