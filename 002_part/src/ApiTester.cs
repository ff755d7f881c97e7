/*
 * Exercises an option store reached only through Messenger events: once the preload-complete event
 * arrives on this object, it reads option 87, writes a purchased-progress value into it, reads it
 * again and asks whether it exists, logging each result.
 */
using UnityEngine;

public class ApiTester : MonoBehaviour {

	void OnEnable () 
	{
		Messenger.AddListener(gameObject, "EndAPI:PreloadComplete", OnUserOptionsLoaded);
	}

	void OnUserOptionsLoaded()
	{
		Debug.Log("Testing api");

		int iOptionsId = 87;
		
		QuavaVoAPIModels.Option option = null;
		// Listeners fill option by reference, so it stays null and nothing is logged if none
		// assigns it.
		Messenger<int, QuavaVoAPIModels.Option>.BroadcastToAllListeners("EndAPI:GetOption", ref iOptionsId, ref option);
		if(null != option)
			Debug.Log("Got Options: " + option.UserValues);
		
		float progress = QuavaVoAPIModels.UserOption.s_ProgressPurchased;
		int valueIndex = 0;
		Messenger<int, int, float>.BroadcastToAllListeners("EndAPI:SetOption", ref iOptionsId, ref valueIndex, ref progress);
		
		Messenger<int, QuavaVoAPIModels.Option>.BroadcastToAllListeners("EndAPI:GetOption", ref iOptionsId, ref option);
		if(null != option)
			Debug.Log("Got Options: " + option.UserValues);

		bool hasValue = false;
		Messenger<int, bool>.BroadcastToAllListeners("EndAPI:HasOption", ref iOptionsId, ref hasValue);
		Debug.Log("Has Option: " + hasValue);
	}
}
