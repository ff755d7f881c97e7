using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the scroll list of usable power-up buttons, hides the head start after a set distance,
/// and limits how often the tap hint appears.
/// </summary>
public class ItemButtonListListener : MonoBehaviour
{
	public GameObject[] _buttonPrefabs;

	public SpriteText _tapToUseText;
	
	public string _buttonCountTextName = "Count";
	
	public float _distanceBeforeHeadStartVanishes = 150;
	
	public int _headStartOptionID = 110;
	
	public int _usesBeforeTapTextHidden = 3;
	
	public bool _tapTextHiddenPermanently = true;
	
	UIScrollList _scrollList;
	
	List<int> _excludedOptionIDs = new List<int>();
	
	/// <summary>
	/// The field is static, so the count is shared by every list and survives scene reloads; with
	/// permanent hiding it is also stored in PlayerPrefs.
	/// </summary>
	static int _tapToUseCount = 0;
	
	int _initialTapCount;
	
	void Awake()
	{
		_scrollList = GetComponent<UIScrollList>();
		
		if (_scrollList == null)
			Debug.LogError( "ItemButtonListListern doesn't have UIScrollList Component! ("+name+")" );
		
		if ((_tapTextHiddenPermanently)&&(PlayerPrefs.HasKey("TapToUseCount")))
		{
			_tapToUseCount = PlayerPrefs.GetInt("TapToUseCount");
		}
		// A snapshot that lets the hint hide after the first use in this session.
		_initialTapCount = _tapToUseCount;
	}
	
	void Start()
	{
	}
	
	void OnEnable()
	{
		Messenger<int,bool>.AddListener( gameObject, "UseOption", OnUseOption );
		Messenger.AddListener( gameObject, "GoodiesReady", OnGoodiesReady );
	}
	
    void OnDisable()
    {
        Messenger<int,bool>.RemoveListener( gameObject, "UseOption", OnUseOption );
        Messenger.RemoveListener( gameObject, "GoodiesReady", OnGoodiesReady );
	}
	
	void OnUseOption(ref int OptionID,ref bool OneTimeUse)
	{
		// The count stops at the threshold, so the stored value never goes past
		// _usesBeforeTapTextHidden.
		if (_tapToUseCount < _usesBeforeTapTextHidden)
		{
			_tapToUseCount++;
			if (_tapTextHiddenPermanently)
			{
				PlayerPrefs.SetInt("TapToUseCount",_tapToUseCount);
			}
		}
		
		Invoke("CreateList",.001f); // It was clicked, recreate the item list so it will disappear.
	}
	
	void OnGoodiesReady()
	{
		CreateList();
		
		// A distance of zero or less turns off head start removal.
		if (_distanceBeforeHeadStartVanishes > float.Epsilon)
		{
			//  Offer a method to get rid of the head start once the player reaches the target distance.
			StartCoroutine(CheckDistance());
		}
	}
	
	void CreateList()
	{
		// Clears the scroll list and the item map together so both stay in step.
		_scrollList.ClearList(true);
		_items.Clear();

		for(int buttonIndex=0;buttonIndex < _buttonPrefabs.Length;buttonIndex++)
		{
			if (_buttonPrefabs[buttonIndex] == null)
			{
				Debug.LogError( "Missing a button prefab in ItemButtonListListener ("+name+")" );
				continue;
			}
			
			ItemButtonBase buttonBase = _buttonPrefabs[buttonIndex].GetComponent<ItemButtonBase>();
			if (buttonBase == null)
			{
				Debug.LogError( "Can't create item button that isn't an ItemButtonBase ("+_buttonPrefabs[buttonIndex].name+")" );
				continue;
			}
			
			int optionID = buttonBase._optionID;
			
			//  If this option is excluded, skip it
			if (_excludedOptionIDs.Contains(optionID))
				continue;
			
			//  Determine if we can use this item or not - ie add it to the list.
			int optionCount = 0;
			// Shows only options with a nonzero count that the player is allowed to use.
			Messenger<int,int>.BroadcastToAllListeners("GetOptionCount",ref optionID,ref optionCount);
			if (optionCount == 0)
				continue;
			
			//  Don't allow the player to use this option if they haven't purchased it.			
			bool purchased = false;
			Messenger<int,bool>.BroadcastToAllListeners( "CanPlayerUse", ref optionID, ref purchased );
			if (!purchased)
				continue;
			
			//  Create the item.
			IUIListObject lObject = _scrollList.CreateItem( _buttonPrefabs[buttonIndex] );
			
			Item item = new Item();
		
			item.button = lObject.gameObject.GetComponent<ItemButtonBase>();
			item.optionID = item.button._optionID;
			// Finds the count label by child name; when it is missing, the button is listed
			// without a count.
			item.count = GameObjectHelpers.GetComponentInSpecificChild<SpriteText>( lObject.gameObject, _buttonCountTextName );
			if (item.count != null)
				item.count.Text = optionCount.ToString();
			
			//  Add the item to our local update list.
			_items.Add( lObject, item );
		}
			
		if (_tapToUseText != null)
		{
			// The hint is hidden when the list is empty, the use limit is reached, or the player
			// has used an item in this session.
			_tapToUseText.Hide( ( _items.Count == 0 )||( _tapToUseCount >= _usesBeforeTapTextHidden )||( _tapToUseCount != _initialTapCount ) );
		}
}
	
	IEnumerator CheckDistance()
	{
		float distance = 0;
		
		// Polls the distance every 0.1 s until it passes the threshold, then removes the head
		// start once and stops.
		while(true)
		{
			Messenger<float>.BroadcastToAllListeners("GetDistanceTraveled",ref distance);
			
			//  If our localized distance is larger than the removal distance,
			//  remove the head start item button.
			if (distance > _distanceBeforeHeadStartVanishes)
			{					
				RemoveEntry(_headStartOptionID);
				break;
			}
			
			yield return new WaitForSeconds(.1f);
		}
	}
	
	//  Exclude an option from the list and rebuild it.
	void RemoveEntry(int optionID)
	{
		//  Don't add the same ID twice.
		if (_excludedOptionIDs.Contains(optionID))
		{
			return;
		}
			
		//  Add the option to our one-time list.
		_excludedOptionIDs.Add(optionID);
			
		//  Refresh the list.
		CreateList();
	}
	
	public class Item
	{
		public ItemButtonBase button;
		public int optionID;
		public SpriteText count;
	}
	
	Dictionary<IUIListObject,Item> _items = new Dictionary<IUIListObject, Item>();	
}
