/*
 * Turns a button press into "GoalCompleteButtonPressed", which ends the goal-complete progress
 * animation.
 */
using UnityEngine;

public class GoalCompleteButtonListener : MonoBehaviour
{
	void OnButton()
	{
		Messenger.BroadcastToAllListeners("GoalCompleteButtonPressed");
	}
}
