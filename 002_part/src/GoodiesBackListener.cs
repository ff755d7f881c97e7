/*
 * On back, dismisses the loading panel and then the goodies parent panel, both found by name.
 * Either step is skipped when its object is not in the scene.
 */
using UnityEngine;

public class GoodiesBackListener : MonoBehaviour
{
    public UIPanel m_GoodiesPanel;
    public UIPanelManager m_TabPanel;
    public string m_WaitingPanelName = "Panel-Loading";
	public string m_ParentPanelName = "Goodies-Select-Panel";
    
	void OnBack()
	{
		// disable the busy panel?
		GameObject go = GameObject.Find(m_WaitingPanelName);
		if (null != go)
		{
			UIPanel panel = GameObject.Find( m_WaitingPanelName ).GetComponent<UIPanel>();
	        if (null != panel)
	        {
	            panel.Dismiss();
	        }
		}
				
		GameObject parentPanelObj = GameObject.Find( m_ParentPanelName );
		if (null != parentPanelObj)
		{
			UIPanel parentPanel = parentPanelObj.GetComponent<UIPanel>();
			parentPanel.Dismiss();
		}
	}
}
