/*
 * Passes the player's approve or decline choice on an intro panel to the social service interface,
 * then dismisses the UIPanel found from this object.
 */
using UnityEngine;
using System;

public class OpenFeintIntroPanelListener : MonoBehaviour
{
	private void Decline()
	{
        OpenFeintInterface.DeclineFeint();
		DismissMe();
	}
	
	private void Approve()
	{
        OpenFeintInterface.ApproveFeint();
		DismissMe();
	}
	
	private void DismissMe()
	{
	    UIPanel panel = GameObjectHelpers.GetComponentInParentRecursive< UIPanel >( gameObject );
	    if( null != panel )
	    {
			panel.Dismiss();
		}
		else
		{
		    Debug.LogError("Missing UIPanel Object on OpenFeintIntroPanelListener!");
		}
	}
	
}
