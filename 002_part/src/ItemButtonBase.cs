/*
 * Base for item buttons. UseOption broadcasts "UseOption" with the option id and disable flag,
 * then logs a "UseItem" metrics event.
 */
using UnityEngine;

public class ItemButtonBase : MonoBehaviour
{
	public int _optionID;
	
	public void UseOption(bool disable)
	{
		Messenger<int,bool>.BroadcastToAllListeners( "UseOption", ref _optionID, ref disable );
		
		//  Send metrics info.
		System.Collections.Generic.Dictionary<string, string> mParameters = new System.Collections.Generic.Dictionary<string, string>();
		mParameters.Add( "OptionID", _optionID.ToString() );
		MetricsInterface.logEventWithParameters( "UseItem", mParameters );
	}
}
