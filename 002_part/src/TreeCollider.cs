/*
 * When something enters the trigger, asks the entering object whether it is invincible and, if
 * not, whether a helmet applies. If either answers yes, the whole tree hierarchy is destroyed with
 * an optional effect; otherwise "HitTree" is broadcast to all listeners.
 */
using UnityEngine;

public class TreeCollider : MonoBehaviour {
  public BasicEffect m_EffectBreakThrough;
  
  private void OnTriggerEnter(Collider other)
  {
    bool PlayerIsInvincible = false;
    // Handlers on the other object answer by setting the ref flag, which stays false unless one of
    // them sets it.
    Messenger<bool>.Broadcast(other.gameObject, "IsInvincible", ref PlayerIsInvincible);
    if ( !PlayerIsInvincible )
    {
      Messenger<bool>.Broadcast(other.gameObject, "CheckHelmet", ref PlayerIsInvincible);
    }
    if (PlayerIsInvincible)
    {
      if ( null != m_EffectBreakThrough )
      {
        BasicEffect.PlayEffect(gameObject, m_EffectBreakThrough);
      }
      // transform.root removes the whole tree, not just the object holding this collider.
      Destroy(transform.root.gameObject);
    }
    else
    {
      // Not much we can do about that, so lets just bump him away
      Messenger.BroadcastToAllListeners("HitTree");
    }
  }
}
