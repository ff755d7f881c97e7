/*
 * Keeps the selected player option in a static field shared by every instance, with -1 meaning
 * none, which PlayerSelector reads through GetSelectedPlayerOptionID. At Start it sets each
 * selection panel's index to its option's rounded in-game cost and brings in the panel of the
 * selected option. The manager then rescans its children. Messages can change the selection or
 * bring in the panel for a given option.
 */
using UnityEngine;

[AddComponentMenu("Push-a-Nut/Player/Player Selection")]
public class PlayerSelection : MonoBehaviour
{
	public	UIPanelManager 	m_PlayerSelectionPanelManager;
	public 	UIPanel[] 		m_PlayerSelectionPanels;
	
	public	PlayerSelection() { }
	
	public void Start()
	{
		SortPanels();
	}
	
	public void OnEnable()
	{
		Messenger<int>.AddListener(gameObject, "SetSelectedPlayerOptionID", OnSetSelectedPlayerOptionID);
		Messenger<int>.AddListener(gameObject, "DisplayPlayerWithOptionID", OnDisplayPlayerWithOptionID);
	}
	
	public void OnDisable()
	{
		Messenger<int>.RemoveListener(gameObject, "SetSelectedPlayerOptionID", OnSetSelectedPlayerOptionID);
		Messenger<int>.RemoveListener(gameObject, "DisplayPlayerWithOptionID", OnDisplayPlayerWithOptionID);
	}

	public static int GetSelectedPlayerOptionID()
	{
		return s_SelectedPlayerOptionID;
	}
	
	private void OnSetSelectedPlayerOptionID(ref int SelectedPlayerOptionID)
	{
		SetSelectedPlayerOptionID(SelectedPlayerOptionID);
	}
	
	private void OnDisplayPlayerWithOptionID(ref int OptionID)
	{
		DisplayPlayerWithOptionID(OptionID);
	}
	
	private void SortPanels()
	{
		if(null != m_PlayerSelectionPanelManager)
		{
			for(int index = 0; index < m_PlayerSelectionPanels.Length; ++index)
			{
				UIPanel panel = m_PlayerSelectionPanels[index];
				
				if(null == panel)
					continue;
				
				// The index is reset first, so a panel skipped by one of the error checks below
				// keeps index 0.
				panel.index = 0;
				
				QuavaVoAPIStoreItem storeItem = panel.gameObject.GetComponent<QuavaVoAPIStoreItem>();
				if(null == storeItem)
				{
					Utilities.LogError(gameObject, "Could not get OptionStoreItem for panel at index " + index);
					continue;
				}

				QuavaVoAPIModels.Option option = null;
				QuavaVoAPIUtilities.GetOption(storeItem.m_OptionID, out option);
				if(null == option)
				{
					Utilities.LogError(gameObject, "Could not get Option " + storeItem.m_OptionID);
					continue;
				}
				
				// Brings in the panel whose store item matches the current static selection.
				if(s_SelectedPlayerOptionID == storeItem.m_OptionID)
				{
					m_PlayerSelectionPanelManager.BringIn(panel);
				}
				
				// For example, a cost of 149.6 gives index 150.
				panel.index = Mathf.RoundToInt(option.IgcCost);
			}
			
			m_PlayerSelectionPanelManager.ScanChildren();
		}
	}
	
	private void SetSelectedPlayerOptionID(int SelectedPlayerOptionID)
	{
		// Because the field is static, the choice outlives this object and is read by
		// PlayerSelector when it spawns.
		s_SelectedPlayerOptionID = SelectedPlayerOptionID;
	}
	
	/// <summary>
	/// Brings in every panel whose store item holds OptionID; an ID with no match brings in
	/// nothing.
	/// </summary>
	private void DisplayPlayerWithOptionID(int OptionID)
	{
		if(null != m_PlayerSelectionPanelManager)
		{
			foreach(UIPanel panel in m_PlayerSelectionPanels)
			{
				// Empty slots are passed over, as SortPanels does.
				QuavaVoAPIStoreItem storeItem = null != panel ? panel.gameObject.GetComponentInChildren<QuavaVoAPIStoreItem>() : null;
				if(null != storeItem && OptionID == storeItem.m_OptionID)
				{
					m_PlayerSelectionPanelManager.BringIn(panel);
				}
			}
		}
	}
	
	//
	// Static Vars and Functions
	//
	static int s_SelectedPlayerOptionID = -1;
}
