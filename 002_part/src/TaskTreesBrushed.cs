/*
 * Counts "BrushedTree" messages, which TreeProximityCollider sends when something leaves its
 * trigger, toward m_Required and reports the percentage through "TaskUpdate".
 */
using UnityEngine;

public class TaskTreesBrushed : Task {
  public int m_Required;
  private int m_Count;

  protected override void Start() {
    base.Start();
    // Restores the count from the saved percentage; for example, 25% of 8 gives 2.
    m_Count = Mathf.RoundToInt(m_Progress * m_Required * 0.01f);
  }

  private void OnEnable()
  {
    Messenger.AddListener(gameObject, "BrushedTree", OnBrushedTree);
  }

  private void OnDisable()
  {
    Messenger.RemoveListener(gameObject, "BrushedTree", OnBrushedTree);
  }
  
  private void OnBrushedTree()
  {
    if (!IsActive())
      return;
      
    if (m_Count >= m_Required)
      return;
      
    GoalCountUpdate();
    m_Count++;
    m_Progress = m_Required > 0 ? m_Count * 100f / m_Required : 100f;
    Messenger<int, float>.BroadcastToAllListeners("TaskUpdate", ref m_Task, ref m_Progress);
  }
}
