/*
 * At start, asks listeners for the player's nut count. If it is above _minBucks, brings this
 * object's panel in through the parent UIPanelManager once no panels are transitioning. A
 * PlayerPrefs counter spaces out repeat showings.
 */
using UnityEngine;
using System.Collections;

public class ShowPanelOnBucks : MonoBehaviour {
	
    public int _minBucks;
	public bool _showOnceOnly;
	public int _delayTimes;
	
	IEnumerator Start()
	{
		yield return null;
		int bucks = 0;
		Messenger<int>.BroadcastToAllListeners("GetNuts", ref bucks);
		if (bucks > _minBucks)
		{
			int times = -1;
			if(PlayerPrefs.HasKey("PanelShowCheck_Bucks"))
			{
				times = PlayerPrefs.GetInt("PanelShowCheck_Bucks");
			}
			
			// Worked example for the repeatable case with _delayTimes 2: the first start shows the
			// panel because no key exists. After that, counts 0, 1 and 2 are skipped, and count 3
			// shows the panel and resets the counter to 0. In the once-only case, the panel shows
			// only while the key is missing.
			if((times > _delayTimes || times == -1) && !_showOnceOnly || (_showOnceOnly && times == -1))
			{
				UIPanelManager mgr = Utilities.GetComponentInParents< UIPanelManager >( gameObject );
				if( null != mgr )
				{
					UIPanel panel = GetComponent< UIPanel >();
					if( null != panel )
					{
						while( 0 < mgr.TransitioningPanelCount )
						{
							yield return null;
						}
						
						mgr.BringIn( panel, UIPanelManager.MENU_DIRECTION.Forwards );
						
						PlayerPrefs.SetInt("PanelShowCheck_Bucks", 0);
					}
				}
			}
			else
			{
				PlayerPrefs.SetInt("PanelShowCheck_Bucks", times + 1);
			}
		}
	}
}
