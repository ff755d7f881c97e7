/*
 * Whenever any collider leaves this trigger, broadcasts "BrushedTree" to all listeners and plays
 * the near-miss effect if one is set.
 */
using UnityEngine;

public class TreeProximityCollider : MonoBehaviour {
  public BasicEffect m_EffectNearMiss;
  
  void OnTriggerExit(Collider other)
  {
    Messenger.BroadcastToAllListeners("BrushedTree");
    if ( null != m_EffectNearMiss )
    {
      BasicEffect.PlayEffect(gameObject, m_EffectNearMiss);
    }      
  }  
}
