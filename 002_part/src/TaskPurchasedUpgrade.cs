/*
 * Completes in one step: the first upgrade bought while the task is active sends 100 percent
 * through "TaskUpdate".
 */
using UnityEngine;

public class TaskPurchasedUpgrade : Task {
  private void OnEnable()
  {
    Messenger.AddListener(gameObject, "BoughtUpgrade", OnBoughtUpgrade);
  }

  private void OnDisable()
  {
    Messenger.RemoveListener(gameObject, "BoughtUpgrade", OnBoughtUpgrade);
  }
  
  private void OnBoughtUpgrade()
  {
    if (!IsActive())
      return;

    m_Progress = 100;
    Messenger<int, float>.BroadcastToAllListeners("TaskUpdate", ref m_Task, ref m_Progress);
  }
}
