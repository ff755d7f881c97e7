/*
 * Pauses the world and asks for a game save whenever this object is enabled, and unpauses it when
 * the object is disabled. With m_DismissOnExtras set, an "ActivateExtra" broadcast also backs out
 * of the panel after a short delay.
 */
using UnityEngine;

public class OnBringinListener : MonoBehaviour
{
	public bool m_DismissOnExtras = false;
	
	void OnEnable()
	{
		bool pause = true;
		Messenger<bool>.BroadcastToAllListeners("PauseWorld", ref pause);
		Messenger.BroadcastToAllListeners("SaveGameState");
		
		if (m_DismissOnExtras)
		{
			Messenger<int>.AddListener(gameObject, "ActivateExtra", OnActivateExtra);
		}
	}
	
	void OnDisable()
	{
		bool pause = false;
		Messenger<bool>.BroadcastToAllListeners("PauseWorld", ref pause);
		if (m_DismissOnExtras)
		{
			Messenger<int>.RemoveListener(gameObject, "ActivateExtra", OnActivateExtra);
		}
	}
	
	void OnActivateExtra(ref int Extra)
	{
		Invoke("DismissPanel", 0.01f);
	}
	
	/// <summary>
	/// Acts only if the parent has a UIPanel. It then tells the object named "Panel-Manager" to
	/// move back, rather than dismissing the panel directly.
	/// </summary>
	void DismissPanel()
	{
		//fake dismiss the panel by calling movebacks
		if (null != transform.parent)
		{
			UIPanel panelToDismiss = transform.parent.gameObject.GetComponent<UIPanel>();
			if (null != panelToDismiss)
			{
				GameObject mgrlookup = GameObject.Find("Panel-Manager");
				if (null != mgrlookup)
				{
					UIPanelManager panelManager = mgrlookup.GetComponent<UIPanelManager>();
					panelManager.MoveBack();
				}
			}
		}	
	}
	
}
