/*
 * Shows goodies errors on the error panel of the UIPanelManager on the same object, then returns
 * to the panel shown before. "ShowGoodiesError" brings in the error panel and puts the title and
 * body into its first two SpriteText children. It hides and disables the button when Final is set.
 * OnGotoPreviousPanel dismisses the error panel and brings back the remembered index.
 */
using UnityEngine;

public class GoodiesErrorListener : MonoBehaviour
{
    public UIPanel m_ErrorPanel;
    
    int m_PreviousPanelIndex = -1;
    UIPanelManager m_MyPanelManager;
   	
   	void Awake()
   	{
		m_MyPanelManager = GetComponent<UIPanelManager>();
	}

    void OnEnable()
    {
		Messenger<string, string, bool>.AddListener( gameObject, "ShowGoodiesError", OnError );
	}
	
    void OnDisable()
    {
		Messenger<string, string, bool>.RemoveListener( gameObject, "ShowGoodiesError", OnError );
	}
	
	public void OnGotoPreviousPanel() 
    {
        if ( null != m_MyPanelManager )
        {
        	m_MyPanelManager.Dismiss(UIPanelManager.MENU_DIRECTION.Auto);
			// The index is reset to -1 afterwards, so the next error records a fresh previous
			// panel.
			m_MyPanelManager.BringIn(m_PreviousPanelIndex);
			m_PreviousPanelIndex = -1;
		}
    }
    
    public void OnError(ref string Title, ref string Body, ref bool Final)
    {
        if ( null != m_MyPanelManager && null != m_ErrorPanel )
        {
        	// A second error keeps the panel from before the first.
        	if ( m_MyPanelManager.CurrentPanel != m_ErrorPanel )
        		m_PreviousPanelIndex = m_MyPanelManager.CurrentPanel.index;
			m_MyPanelManager.BringIn(m_ErrorPanel.index);
			
			SpriteText[] txts = m_ErrorPanel.GetComponentsInChildren<SpriteText>();
			// This relies on child order: the first SpriteText gets the title and the second gets
			// the body.
			txts[0].Text = Title;
			txts[1].Text = Body;
			
			UIButton btn = m_ErrorPanel.GetComponentInChildren<UIButton>();
			btn.renderer.enabled = !Final;
            btn.controlIsEnabled = !Final;
		}
	}
}
