/*
 * Holds the player's persistent totals: nut count, saved rank, selected skin, and a record for
 * each option with its count, last use time and disabled flag. Other objects read and change them
 * through Messenger listeners registered on this game object. Saved data is loaded on the first
 * OnEnable, before the listeners are added, so every getter answers from restored values. Each
 * handler that changes a value calls SaveOptions, which passes nuts, rank and options to
 * Utilities.Save under PlayerData and stores the skin separately in PlayerPrefs. SavedData writes
 * this state as flat numbered keys, and optional keys that are missing are read back as zero.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

[AddComponentMenu("Push-a-Nut/Miscellaneous/Player Goodies")]
public class PlayerGoodies : MonoBehaviour
{
	private int	m_Nuts = 0;
	private	int m_Rank = 0;
	/// <summary>
	/// Option ID of the chosen skin, where 0 means none; LoadOptions restores only a nonzero ID
	/// that is also a key in m_Options.
	/// </summary>
	private int m_SelectedSkin = 0;
	
	/// <summary>
	/// Stored by value in m_Options, so each handler copies an entry out, changes the copy and
	/// writes it back with the indexer.
	/// </summary>
	public struct CurrentOption
	{
		/// <summary>
		/// Disabled starts false here and is set only in OnUseOption.
		/// </summary>
		public CurrentOption(int TimeUsed, int Count) { LastTimeUsed = TimeUsed; CurrentCount = Count; Disabled = false; }
		public int 	LastTimeUsed;
		public int	CurrentCount;
		public bool Disabled;
	};
	
	private Dictionary<int, CurrentOption>	m_Options = new Dictionary<int, CurrentOption>();
	/// <summary>
	/// This is never reset to false, so disabling and re-enabling the component does not reload
	/// saved data over the in-memory values.
	/// </summary>
	private bool m_Registered = false;
	
	private void Start()
	{
	}
	
	private void OnEnable()
	{
		if(false == m_Registered)
			LoadOptions();

		Messenger<int, bool>.AddListener(gameObject, "CanPlayerUse", OnCanPlayerUse);
		Messenger<int, int>.AddListener(gameObject, "GetOptionCount", OnGetOptionCount);
		Messenger<int, int>.AddListener(gameObject, "GetOptionLastTimeUsed", OnGetOptionLastTimeUsed);
		Messenger<int, int>.AddListener(gameObject, "AddOption", OnAddOption);
		Messenger<int, bool>.AddListener(gameObject, "UseOption", OnUseOption);
		Messenger<int>.AddListener(gameObject, "AddNuts", OnAddNuts);
		Messenger<int>.AddListener(gameObject, "GetNuts", OnGetNuts);
		Messenger<int>.AddListener(gameObject, "SetSavedRank", OnSetSavedRank);
		Messenger<int>.AddListener(gameObject, "GetSavedRank", OnGetSavedRank);
		Messenger<int>.AddListener(gameObject, "GetSkin", OnGetSkin);
		Messenger<int>.AddListener(gameObject, "SetSkin", OnSetSkin);
		m_Registered = true;
	}
	
	private void OnDisable()
	{
		if(m_Registered)
		{
			Messenger<int, bool>.RemoveListener(gameObject, "CanPlayerUse", OnCanPlayerUse);
			Messenger<int, int>.RemoveListener(gameObject, "GetOptionCount", OnGetOptionCount);
			Messenger<int, int>.RemoveListener(gameObject, "GetOptionLastTimeUsed", OnGetOptionLastTimeUsed);
			Messenger<int, int>.RemoveListener(gameObject, "AddOption", OnAddOption);
			Messenger<int, bool>.RemoveListener(gameObject, "UseOption", OnUseOption);
			Messenger<int>.RemoveListener(gameObject, "AddNuts", OnAddNuts);
			Messenger<int>.RemoveListener(gameObject, "GetNuts", OnGetNuts);
			Messenger<int>.RemoveListener(gameObject, "SetSavedRank", OnSetSavedRank);
			Messenger<int>.RemoveListener(gameObject, "GetSavedRank", OnGetSavedRank);
			Messenger<int>.RemoveListener(gameObject, "GetSkin", OnGetSkin);
			Messenger<int>.RemoveListener(gameObject, "SetSkin", OnSetSkin);
		}
	}

	private void OnGetSkin(ref int Value)
	{
		Value = m_SelectedSkin;
	}
	
	private	void OnSetSkin(ref int Value)
	{
		// A repeat selection of the same skin skips the save.
		if(m_SelectedSkin != Value)
		{
			m_SelectedSkin = Value;
			SaveOptions();
		}
	}	
	
	private	void OnGetNuts(ref int Nuts)
	{
		Nuts = m_Nuts;
	}
	
	private	void OnCanPlayerUse(ref int Option, ref bool CanUse)
	{
		CurrentOption Current = new CurrentOption();
		
		// An unknown option reports false; a known option stays usable until a one-time use
		// disables it.
		if(m_Options.TryGetValue(Option, out Current))
		{
			CanUse = !Current.Disabled;
		}

		else
			CanUse = false;
	}
	
	private	void OnGetOptionLastTimeUsed(ref int Option, ref int LastTimeUsed)
	{
		// -1 marks an option the player was never given, while an option given but never used
		// reports the constructor's 0.
		LastTimeUsed = -1;
		
		CurrentOption Current = new CurrentOption();
		if(m_Options.TryGetValue(Option, out Current))
		{
			LastTimeUsed = Current.LastTimeUsed;
		}
	}
	
	private	void OnGetOptionCount(ref int Option, ref int Count)
	{
		CurrentOption Current = new CurrentOption();
		
		if(m_Options.TryGetValue(Option, out Current))
		{
			Count = Current.CurrentCount;
		}

		else
			Count = 0;
	}
	
	/// <summary>
	/// Adds to an existing count or creates an entry with LastTimeUsed 0; for example, adding 2 to
	/// an option holding 3 leaves 5.
	/// </summary>
	private	void OnAddOption(ref int Option, ref int OptionCount)
	{
		CurrentOption Current = new CurrentOption();
		
		if(m_Options.TryGetValue(Option, out Current))
		{
			Current.CurrentCount += OptionCount;
			m_Options[Option] = Current;
		}
		
		else
		{
			m_Options.Add(Option, new CurrentOption(0, OptionCount));
		}
		
		SaveOptions();
	}
	
	private	void OnUseOption(ref int Option, ref bool OneTimeUse)
	{
		CurrentOption Current = new CurrentOption();

		// Unknown IDs do nothing at all, including the ActivateExtra broadcast.
		if(m_Options.TryGetValue(Option, out Current))
		{
			Messenger<int>.BroadcastToAllListeners("ActivateExtra", ref Option);
			Current.LastTimeUsed = Utilities.GetSeconds();
			// The count stops at zero, so an option at 0 can still be used and stays at 0.
			if(Current.CurrentCount > 0)
			{
				Current.CurrentCount--;
			}
			// Disabled is overwritten on every use, so a later use with OneTimeUse false
			// re-enables the option.
			Current.Disabled = OneTimeUse;
			m_Options[Option] = Current;
			SaveOptions();
		}
	}
	
	private	void OnAddNuts(ref int Nuts)
	{
		m_Nuts += Nuts;
		
		// Clamped at zero: with 5 nuts, adding -8 leaves 0 rather than -3.
		if(m_Nuts < 0)
			m_Nuts = 0;
		
		SaveOptions();
	}
	
	private	void OnSetSavedRank(ref int Rank)
	{
		if(m_Rank == Rank)
			return;
		
		m_Rank = Rank;
		
		SaveOptions();
	}
	
	private	void OnGetSavedRank(ref int Rank)
	{
		Rank = m_Rank;
	}
	
	// Because our prefs might have changed version, we need a special class for that
	[System.Serializable]
	public class SavedData : System.Runtime.Serialization.ISerializable
	{
		private const int Version = 0;
		public int	m_Nuts;
		public int	m_Rank;
		public Dictionary<int, CurrentOption>	m_Options;
		
		public SavedData(int Nuts, int Rank, Dictionary<int, CurrentOption> Options)
		{
			m_Nuts = Nuts;
			m_Rank = Rank;
			m_Options = Options;
		}

		/// <summary>
		/// Reads back the keys written by GetObjectData. Nuts, OptionCount and each Dic key must be
		/// present, while Rank, DicV, DicC and Device fall back when they are absent.
		/// </summary>
		public SavedData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
		{
			// Number of nuts
			m_Nuts = info.GetInt32("Nuts");
			
			try
			{
				m_Rank = info.GetInt32("Rank");
			}
			
			catch(System.Exception) { m_Rank = 0; }
			
			int Count = info.GetInt32("OptionCount");
			
			m_Options = new Dictionary<int, CurrentOption> ();
			for(int Index = 0; Index < Count; Index++)
			{
				int Key = info.GetInt32("Dic"+Index.ToString());
				int Value = 0;
				// DicV and DicC are written only when positive, so a missing key means 0.
				try { Value = info.GetInt32("DicV"+Index.ToString()); } catch(System.Exception) {}
				int CurrentCount = 0;
				try { CurrentCount = info.GetInt32("DicC"+Index.ToString()); } catch(System.Exception) {}
	             m_Options.Add(Key, new CurrentOption(Value, CurrentCount));
			}
			string DeviceID = string.Empty;
			
			try { DeviceID = info.GetString("Device"); }
			catch(System.Exception) {}
			
			// A Device value that differs from this device's identifier clears nuts and options
			// but keeps the rank.
			if(DeviceID != SystemInfo.deviceUniqueIdentifier)
			{
				m_Options = new Dictionary<int, CurrentOption> ();
				m_Nuts = 0;
				Debug.LogWarning("Detected different device save");
			}
		}
		
		public void GetObjectData (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
		{
			info.AddValue("version", Version);
			info.AddValue("Nuts", m_Nuts);
			info.AddValue("Rank", m_Rank);
			info.AddValue("Device", SystemInfo.deviceUniqueIdentifier);
			info.AddValue("OptionCount", m_Options.Count);
			// Index gives each entry its Dic, DicV and DicC key suffix, numbered 0 to
			// OptionCount-1 to match the read loop in the constructor.
			int Index = 0;
 			foreach(KeyValuePair<int, CurrentOption> Item in m_Options)
			{
				info.AddValue("Dic"+Index.ToString(), Item.Key);
				// Zero values are left out, and the reader treats the missing key as 0.
				if(Item.Value.LastTimeUsed > 0)
					info.AddValue("DicV"+Index.ToString(), Item.Value.LastTimeUsed);
				if(Item.Value.CurrentCount > 0)
					info.AddValue("DicC"+Index.ToString(), Item.Value.CurrentCount);
				Index++;
			}
		}
	}
	
	private	void LoadOptions()
	{
		SavedData Options = Utilities.Load<SavedData>("PlayerData");
		
		// When nothing is loaded, the field initializer defaults remain.
		if(Options != null)
		{
			m_Nuts = Options.m_Nuts;
			m_Rank = Options.m_Rank;
			m_Options = Options.m_Options;
		}

		// PlayerPrefs.GetInt gives 0 for a missing key, and 0 here means no skin; the skin is
		// accepted only if it is an owned option.
		int SelectedSkin = PlayerPrefs.GetInt("SelectedSkin");
		if( (0 != SelectedSkin) && (m_Options.ContainsKey(SelectedSkin)) )
		{
			m_SelectedSkin = SelectedSkin;
		}
	}
	
	private	void SaveOptions()
	{
		// The live dictionary is handed over by reference, and every save writes the whole state.
		SavedData Options = new SavedData(m_Nuts, m_Rank, m_Options);
		
		Utilities.Save<SavedData>("PlayerData", Options);

		PlayerPrefs.SetInt("SelectedSkin", m_SelectedSkin);
	}
}
