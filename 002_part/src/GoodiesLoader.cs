/*
 * On press, brings in the loading panel with a one-shot transition delegate. When that delegate
 * fires, it brings in the goodies select panel on "Panel-Manager".
 */
using UnityEngine;

public class GoodiesLoader : MonoBehaviour
{
    public string m_PanelLoadingName = "Panel-Loading";

    private UIPanel m_WaitingPanel;
    private string m_GoodiesUI = "Goodies-Select-Panel";
    
    public void LoadSceneDelegate(UIPanelBase panel, EZTransition trans)
    {
        GameObject goMainPanel = GameObject.Find( "Panel-Manager" );
        goMainPanel.GetComponent<UIPanelManager>().BringIn(m_GoodiesUI);
    }
    
    void OnPress()
    {
        // The panel lookup is cached after the first press.
        if ( null == m_WaitingPanel )
        {
	        m_WaitingPanel = GameObject.Find( m_PanelLoadingName ).GetComponent<UIPanel>();
	    }

        m_WaitingPanel.AddTempTransitionDelegate( LoadSceneDelegate );

        m_WaitingPanel.BringIn();
    }
}
