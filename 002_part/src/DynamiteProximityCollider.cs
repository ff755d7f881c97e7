/*
 * Each time something leaves the near zone, broadcasts BrushedDynamite and plays the near-miss
 * effect if one is set.
 */
using UnityEngine;

public class DynamiteProximityCollider : MonoBehaviour
{
    public BasicEffect m_EffectNearMiss;
    void OnTriggerExit(Collider other)
    {
        Messenger.BroadcastToAllListeners("BrushedDynamite");
        if(null != m_EffectNearMiss)
        {
            BasicEffect.PlayEffect(gameObject, m_EffectNearMiss);
        }
    }
}
