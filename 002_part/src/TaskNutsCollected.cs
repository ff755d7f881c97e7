/*
 * Counts nut pickups toward m_Required and reports the percentage to the task listener through
 * "TaskUpdate".
 */
using UnityEngine;

public class TaskNutsCollected : Task {
  public int m_Required;
  public bool m_Exclusively;
  private int m_Count;
  public int m_Type = 1;

  protected override void Start() {
    base.Start();
    // Rebuilds the count from the saved percentage; for example, 40% of 5 rounds to 2.
    m_Count = Mathf.RoundToInt(m_Progress * m_Required * 0.01f);
  }

  private void OnEnable()
  {
    Messenger<int, int>.AddListener(gameObject, "GrabbedNut", OnGrabbedNut);
  }

  private void OnDisable()
  {
    Messenger<int, int>.RemoveListener(gameObject, "GrabbedNut", OnGrabbedNut);
  }
  
  private void OnGrabbedNut(ref int type, ref int val)
  {
    if (!IsActive())
      return;
      
    if (m_Count >= m_Required)
      return;
      
    // With m_Type 0, every pickup adds its val, capped at m_Required. Otherwise only pickups of
    // type m_Type add one each, and with m_Exclusively a pickup of another type resets a nonzero
    // count to 0.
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
    // A required count of 0 reports 100 at once.
    m_Progress = m_Required > 0 ? m_Count * 100f / m_Required : 100f;
    Messenger<int, float>.BroadcastToAllListeners("TaskUpdate", ref m_Task, ref m_Progress);
  }
}
