/*
 * Unless _DontSpawn is set, spawns the prefab of the option chosen in PlayerSelection at this
 * object's position and rotation. It also answers GetPlayerIcon with the icon listed for an option
 * ID. When no option is chosen, or none matches, the first entry's prefab is used.
 */
using UnityEngine;
using System;

[AddComponentMenu("Push-a-Nut/Player/Player Selector")]
public class PlayerSelector : MonoBehaviour
{
	[Serializable]
	public class PlayerInfo
	{
		public GameObject m_Prefab;
		public int m_OptionID;
		public Texture2D m_Icon;
	}
	
	public bool				_DontSpawn;
	public PlayerInfo[]		m_PlayerInfos;
	
	public PlayerSelector() { }
	
	public void Start()
	{
		if(_DontSpawn == false)
			SpawnSelectedPlayer();
	}
	
	private void SpawnSelectedPlayer()
	{
		GameObject selectedPlayer = GetSelectedPlayerPrefab();
		if(null != selectedPlayer)
		{
			Instantiate(selectedPlayer, transform.position, transform.rotation);
		}
	}
	
	private GameObject GetSelectedPlayerPrefab()
	{
		// An empty list spawns nothing; otherwise the first entry is the fallback.
		if(m_PlayerInfos.Length == 0)
			return null;
		
		int selectedPlayerOptionID = PlayerSelection.GetSelectedPlayerOptionID();
		
		if(-1 != selectedPlayerOptionID)
		{
			foreach(PlayerInfo playerInfo in m_PlayerInfos)
			{
				if(selectedPlayerOptionID == playerInfo.m_OptionID)
				{
					return playerInfo.m_Prefab;
				}
			}
		}
		
		return m_PlayerInfos[0].m_Prefab;
	}
	
	void OnEnable()
	{
		Messenger<Texture2D, int>.AddListener(gameObject, "GetPlayerIcon", OnGetPlayerIcon);
	}
	
	void OnDisable()
	{
		Messenger<Texture2D, int>.RemoveListener(gameObject, "GetPlayerIcon", OnGetPlayerIcon);
	}
	
	void OnGetPlayerIcon(ref Texture2D texture, ref int option)
	{
		// The first match wins, and an unknown option leaves texture as it was passed in.
		foreach(PlayerInfo info in m_PlayerInfos)
		{
			if(info.m_OptionID == option)
			{
				texture = info.m_Icon;
				break;
			}
		}
	}
}
