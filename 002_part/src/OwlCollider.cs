using UnityEngine;

/// <summary>
/// OwlCollider 
/// - 0.16 - owls will now check for helmet item
/// </summary>
public class OwlCollider : MonoBehaviour {

	public BasicEffect m_EffectBreakThrough;
	public string m_Group;
	
	/// <summary>
	/// Called when [trigger enter].
	/// </summary>
	/// <param name="other">The other.</param>
	void OnTriggerEnter( Collider other)
	{
		bool isInvincible = false;
		// Asks the colliding object directly. The helmet is checked only when it is not already
		// invincible, and either one lets the owl be destroyed.
		Messenger<bool>.Broadcast( other.gameObject, "IsInvincible", ref isInvincible);
		if (!isInvincible) {
			Messenger<bool>.Broadcast( other.gameObject, "CheckHelmetOwl", ref isInvincible);
		}
		if (isInvincible) {
			
			Messenger.BroadcastToAllListeners("DestroyedOwl");

			if ( null != m_EffectBreakThrough )
			{
				BasicEffect.PlayEffect(gameObject, m_EffectBreakThrough);
			}
			// Destroys the parent, so this collider must sit under the owl's root. An unparented
			// owl would throw here.
			GameObject.Destroy( transform.parent.gameObject);
		}
		else {
			// A hit is reported by group name. Listeners match it against the Brushed messages
			// from OwlProximityCollider.
			Messenger<string>.BroadcastToAllListeners( "HitGroup", ref m_Group);
		}
	}
}
