/*
 * Broadcasts the PauseWorld message to all listeners, with true from Pause and false from Unpause.
 */
using UnityEngine;

public class PauseListener : MonoBehaviour
{
	private void Pause()
	{
		bool bPause = true;
		Messenger<bool>.BroadcastToAllListeners( "PauseWorld", ref bPause );
	}
	
	private void Unpause()
	{
		bool bPause = false;
		Messenger<bool>.BroadcastToAllListeners( "PauseWorld", ref bPause );
	}
}
