/*
 * Broadcasts StoreOpen to every listener when the shop button reports a click.
 */
using UnityEngine;

public class ClickedShopButton : MonoBehaviour {
	
	void OnClickedShop()
	{
		Messenger.BroadcastToAllListeners("StoreOpen");
	}
}
