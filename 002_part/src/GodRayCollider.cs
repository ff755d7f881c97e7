/*
 * Any object entering the trigger broadcasts TouchedGodRay to all listeners.
 */
using UnityEngine;

public class GodRayCollider : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		Messenger.BroadcastToAllListeners("TouchedGodRay");
	}
}
