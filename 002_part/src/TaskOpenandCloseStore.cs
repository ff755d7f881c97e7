/*
 * Counts store openings and reports them as a percentage of m_TimesToOpen through "TaskUpdate";
 * counting stops once the target is reached.
 */
using UnityEngine;

public class TaskOpenandCloseStore : Task {
  private int m_TimesOpenedSoFar;
  public int m_TimesToOpen = 10;

  protected override void Start() {
    base.Start();
    // Rebuilds the count from the saved percentage; for example, 30% of 10 gives 3.
    m_TimesOpenedSoFar = Mathf.RoundToInt(m_Progress * m_TimesToOpen * 0.01f);
  }

  private void OnEnable()
  {
    Messenger.AddListener(gameObject, "StoreOpen", OnStoreOpen);
  }

  private void OnDisable()
  {
    Messenger.RemoveListener(gameObject, "StoreOpen", OnStoreOpen);
  }
  
  private void OnStoreOpen()
  {
    if (m_TimesOpenedSoFar >= m_TimesToOpen)
      return;
      
    if (!IsActive())
      return;
    m_TimesOpenedSoFar++;
    // A target of 0 reports 100.
    m_Progress = m_TimesToOpen > 0 ? m_TimesOpenedSoFar * 100f / m_TimesToOpen : 100f;
    Messenger<int, float>.BroadcastToAllListeners("TaskUpdate", ref m_Task, ref m_Progress);
  }
}
