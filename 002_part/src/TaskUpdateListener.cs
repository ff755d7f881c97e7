/*
 * Plays TaskUpdateEffect on this object each time a "GoalCountUpdate" message arrives; if no
 * effect is assigned, the message is ignored.
 */
using UnityEngine;

public class TaskUpdateListener : MonoBehaviour {
  public BasicEffect TaskUpdateEffect;
  
  private void OnEnable()
  {
    Messenger.AddListener(gameObject, "GoalCountUpdate", OnGoalCountUpdate);
  }

  private void OnDisable()
  {
    Messenger.RemoveListener(gameObject, "GoalCountUpdate", OnGoalCountUpdate);
  }
  
  private void OnGoalCountUpdate()
  {
    if (TaskUpdateEffect != null)
    {
      BasicEffect.PlayEffect(gameObject, TaskUpdateEffect);
    }
  }
}
