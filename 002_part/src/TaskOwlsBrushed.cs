/*
 * Counts "Brushed" messages whose group equals m_Group and reports the percentage of m_Required
 * through "TaskUpdate".
 */
using UnityEngine;

public class TaskOwlsBrushed : Task {
  public int m_Required;
  private int m_Count;
  public string m_Group;

  protected override void Start() {
    base.Start();
    m_Count = Mathf.RoundToInt(m_Progress * m_Required * 0.01f);
  }

  private void OnEnable()
  {
    Messenger<string>.AddListener(gameObject, "Brushed", OnBrushedOwl);
  }

  private void OnDisable()
  {
    Messenger<string>.RemoveListener(gameObject, "Brushed", OnBrushedOwl);
  }
  
  /// <summary>
  /// Ignored while inactive, after the target is reached, or for another group; GoalCountUpdate
  /// runs before the count rises on each counted message.
  /// </summary>
  private void OnBrushedOwl(ref string brushGroup)
  {
    if (!IsActive())
      return;
      
    if (m_Count >= m_Required)
      return;
    
    // Check if this is the correct group
    if (brushGroup != m_Group)
      return;
      
    GoalCountUpdate();
    m_Count++;
    m_Progress = m_Required > 0 ? m_Count * 100f / m_Required : 100f;
    Messenger<int, float>.BroadcastToAllListeners("TaskUpdate", ref m_Task, ref m_Progress);
  }
}
