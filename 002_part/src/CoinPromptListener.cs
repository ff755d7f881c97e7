/*
 * Routes a buy-coins prompt through the UIPanelManager on this object. A "PromptToBuyNuts" message
 * saves the current panel index and brings in the prompt panel. The UI callbacks then either
 * return to the saved panel or switch to the coin panel and select its tab. The saved index resets
 * to -1 after returning, so the prompt message has to come before OnGotoPreviousPanel.
 */
using UnityEngine;


public class CoinPromptListener : MonoBehaviour
{
	public UIPanelTab m_CoinsTab;
	public UIPanelTab m_CharactersTab;
	public UIPanelTab m_ExtrasTab;
	
    public int m_CoinPanelIndex = 2;
    public int m_CoinPromptPanelIndex = 4;
	
	
	private UIPanelManager m_MyPanelManager;
	private int m_PreviousPanelIndex = -1;

    void Awake()
    {
		m_MyPanelManager = gameObject.GetComponent<UIPanelManager>();
    }

    void OnEnable()
    {
        Messenger.AddListener(gameObject, "PromptToBuyNuts", OnPromptToBuyCoins);
    }

    void OnDisable()
    {
        Messenger.RemoveListener(gameObject, "PromptToBuyNuts", OnPromptToBuyCoins);
    }
	
	public void OnGotoPreviousPanel()
	{
		if (null != m_MyPanelManager)
		{
			m_MyPanelManager.Dismiss(UIPanelManager.MENU_DIRECTION.Forwards);
			m_MyPanelManager.BringIn(m_PreviousPanelIndex);
			m_PreviousPanelIndex = -1;
		}
	}
    public void OnGotoCoinsPanel()
	{
		if (null != m_MyPanelManager)
		{
			m_MyPanelManager.Dismiss(UIPanelManager.MENU_DIRECTION.Forwards);
			m_MyPanelManager.BringIn(m_CoinPanelIndex);
			if (null != m_CoinsTab)
				m_CoinsTab.Value = true;
		}
	}
	
	public void OnPromptToBuyCoins()
    {
		if (null != m_MyPanelManager)
		{
			// Read before BringIn, so the saved index is the panel the player was on and not the
			// prompt itself.
			m_PreviousPanelIndex = m_MyPanelManager.CurrentPanel.index;
			m_MyPanelManager.BringIn(m_CoinPromptPanelIndex);
		}
    }
}
