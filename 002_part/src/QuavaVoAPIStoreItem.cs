using UnityEngine;

/// <summary>
/// Names the backend option that the panel it sits on shows.
/// </summary>
public class QuavaVoAPIStoreItem : MonoBehaviour
{
	public int m_OptionID = -1;

	/// <summary>
	/// The choose button of a character's panel: the option becomes the selected player, and its
	/// panel is shown.
	/// </summary>
	public void OnChoose()
	{
		int OptionID = m_OptionID;
		Messenger<int>.BroadcastToAllListeners("SetSelectedPlayerOptionID", ref OptionID);
		Messenger<int>.BroadcastToAllListeners("DisplayPlayerWithOptionID", ref OptionID);
	}
}
