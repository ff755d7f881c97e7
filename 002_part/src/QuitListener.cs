/*
 * Logs the request and quits the application when OnQuit is called.
 */
using UnityEngine;

public class QuitListener : MonoBehaviour
{

	public void OnQuit()
	{
		Debug.Log( "User hit ESC to quit" );
		Application.Quit();
	}
}
