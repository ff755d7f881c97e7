using UnityEngine;

///
/// OwlProximityCollider
/// - 1.02 - added notification when exited to time BasicEffect events perfectly
///
public class OwlProximityCollider : MonoBehaviour {

	public string m_Group;
	public BasicEffect m_EffectNearMiss;
	
	// Exit used to keep timing perfect between actual images for other color indicators(like GREEN).
	void OnTriggerExit( Collider other)
	{
		// Fires for any collider leaving this trigger. The group lets listeners match it against
		// HitGroup from OwlCollider.
		Messenger<string>.BroadcastToAllListeners( "Brushed", ref m_Group);
		
		if ( null != m_EffectNearMiss )
		{
			BasicEffect.PlayEffect(gameObject, m_EffectNearMiss);
		}
	}
}
