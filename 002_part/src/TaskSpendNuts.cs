/*
 * Tracks nuts spent, read from negative "AddNuts" amounts, and reports the spending as a
 * percentage of m_NutsToSpend through "TaskUpdate".
 */
using UnityEngine;

public class TaskSpendNuts : Task {
  private int m_NutsSpentSoFar;
  public int m_NutsToSpend = 5;

  protected override void Start() {
    base.Start();
    m_NutsSpentSoFar = Mathf.RoundToInt(m_Progress * m_NutsToSpend * 0.01f);
  }

  private void OnEnable()
  {
    Messenger<int>.AddListener(gameObject, "AddNuts", OnSpentNuts);
  }

  private void OnDisable()
  {
    Messenger<int>.RemoveListener(gameObject, "AddNuts", OnSpentNuts);
  }
  
  private void OnSpentNuts(ref int NutsAdded)
  {
    // Amounts of zero or more are gains and are ignored.
    if (NutsAdded >= 0)
      return;
      
    if (m_NutsSpentSoFar >= m_NutsToSpend)
      return;
      
    if (!IsActive())
      return;
      
    // Subtracting the negative amount adds the spend; for example, -3 with 4 already spent of 5
    // gives 7, which is capped to 5.
    m_NutsSpentSoFar-=NutsAdded;
    if (m_NutsSpentSoFar > m_NutsToSpend)
    {
      m_NutsSpentSoFar = m_NutsToSpend;
    }
    m_Progress = m_NutsToSpend > 0 ? m_NutsSpentSoFar * 100f / m_NutsToSpend : 100f;
    Messenger<int, float>.BroadcastToAllListeners("TaskUpdate", ref m_Task, ref m_Progress);
  }
}
