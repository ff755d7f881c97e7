using UnityEngine;

public class ItemButtonHelmet : ItemButtonBase
{
	void OnUse()
    {
        //  Bail if the player has the helmet active already
        bool isHelmetActive = false;
        // Does nothing while a helmet is already active, so no option is spent on it.
        Messenger<bool>.BroadcastToAllListeners( "IsHelmetActive", ref isHelmetActive );
        if (isHelmetActive)
        	return;
        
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
		UseOption( false );

		Messenger.BroadcastToAllListeners( "ActivateHelmet" );
	}
}
