using UnityEngine;

/// <summary>
/// Needs a nonzero count and ownership before it uses the option and starts the magnet.
/// </summary>
public class ItemButtonMagnet : ItemButtonBase
{
	public GameObject _magnetPrefab;
	public float _duration = 10.0f;
	public bool _collectMegaCoral;

	void OnUse()
    {
		//  Clear the button if the option isn't purchased.  Don't touch the count,
		//  we don't want to lose our goodies.
		int optionCount = 0;
		Messenger<int,int>.BroadcastToAllListeners( "GetOptionCount", ref _optionID, ref optionCount );
		if (optionCount == 0)
			return;
		
		//  Don't allow the player to use this option if they haven't purchased it.
		bool purchased = false;
		Messenger<int,bool>.BroadcastToAllListeners( "CanPlayerUse", ref _optionID, ref purchased );
		if (!purchased)
			return;
		
		//  Turn off our option.
		UseOption( true );
		
		Messenger<GameObject,float,bool>.BroadcastToAllListeners( "ActivateMagnet", ref _magnetPrefab, ref _duration, ref _collectMegaCoral );
	}
}
