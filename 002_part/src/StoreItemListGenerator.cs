/*
 * Builds a scroll list of store entries, one for each configured icon whose option exists and is
 * available. Options are fetched through a "GetAllOptions" broadcast. Each entry gets the option
 * id, an instantiated icon prefab under its icon holder, and an "UpdateItem" broadcast. The list
 * is rebuilt on each "OptionsLoaded" message, and once a non-empty option set has loaded, later
 * enables only refresh clipping.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoreItemListGenerator : MonoBehaviour
{
	/// <summary>
	/// Inspector pairing of an option id with the icon prefab shown for it.
	/// </summary>
	[System.Serializable]
	public class Icon
	{
		public GameObject prefab;

		public int optionID;
	}

	/// <summary>
	/// Record kept for each list entry, keyed in _items by its list object.
	/// </summary>
	public class Item
	{
		public int index;

		public int optionID;

		public Transform iconHolder;

		public GoodiesItem goody;

		public GameObject icon;
	}

	public GameObject _listEntryPrefab;

	public StoreItemListGenerator.Icon[] _icons;

	public string _listType = "coins";

	public string _prefabNutIcon = "Nut-Icon";

	public string _prefabItemIconHolder = "Item-Icon-Holder";

	private Dictionary<IUIListObject, StoreItemListGenerator.Item> _items = new Dictionary<IUIListObject, StoreItemListGenerator.Item>();

	private UIScrollList _scrollList;

	private int _itemCount;

	private bool _initialized;

	private void Awake()
	{
		this._scrollList = base.GetComponent<UIScrollList>();
	}

	private void OnEnable()
	{
		if (!this._initialized)
		{
			// Invoke with a tiny delay runs the build on a later frame rather than inside
			// OnEnable.
			base.Invoke("OnOptionsLoaded", 0.001f);
		}
		else
		{
			base.Invoke("UpdateClipping", 0.001f);
		}
		Messenger.AddListener(base.gameObject, "OptionsLoaded", new Callback(this.OnOptionsLoaded));
	}

	private void OnDisable()
	{
		Messenger.RemoveListener(base.gameObject, "OptionsLoaded", new Callback(this.OnOptionsLoaded));
	}

	private void UpdateClipping()
	{
		this._scrollList.CalcClippingRect();
		this._scrollList.ScrollListTo(0f);
	}

	private void OnOptionsLoaded()
	{
		this._items.Clear();
		this._itemCount = 0;
		this._scrollList.ClearList(true);
		this._scrollList.clipWhenMoving = true;
		this._scrollList.CalcClippingRect();
		Dictionary<int, PlayerOptionParser.Option> allOptions = null;
		Messenger<Dictionary<int, PlayerOptionParser.Option>>.BroadcastToAllListeners("GetAllOptions", ref allOptions);
		if (allOptions != null)
		{
			if (allOptions.Count > 0)
			{
				// An empty or missing option set leaves _initialized false, so the next enable
				// tries the full build again.
				this._initialized = true;
			}
			// Entries follow the order of _icons, not the dictionary's order.
			for (int i = 0; i < this._icons.Length; i++)
			{
				PlayerOptionParser.Option option;
				if (allOptions.TryGetValue(this._icons[i].optionID, out option))
				{
					if (option.Available)
					{
						this.CreateNewItem(option.OptionID, option.Title, option.Description, option.Cost, option.CostBang);
						Messenger<int>.BroadcastToAllListeners("UpdateItem", ref option.OptionID);
					}
				}
				else
				{
					Debug.LogWarning("Have icon for option (" + this._icons[i].optionID + ") but no such option exists!");
				}
			}
		}
	}

	private void CreateNewItem(int optionID, string title, string description, int costMoney, int costNuts)
	{
		IUIListObject listEntry = this._scrollList.CreateItem(this._listEntryPrefab);
		StoreItemListGenerator.Item item = new StoreItemListGenerator.Item();
		item.index = this._itemCount;
		item.optionID = optionID;
		item.iconHolder = GameObjectHelpers.GetComponentInSpecificChild<Transform>(listEntry.gameObject, this._prefabItemIconHolder);
		item.goody = listEntry.gameObject.GetComponent<GoodiesItem>();
		item.icon = null;
		bool iconAdded = false;
		if (null != item.goody)
		{
			item.goody.m_OptionID = optionID;
		}
		if (null != item.iconHolder)
		{
			GameObject iconPrefab = null;
			// The first _icons entry with this option id wins; without a match or a holder, the
			// entry has no icon.
			for (int i = 0; i < this._icons.Length; i++)
			{
				if (this._icons[i].optionID == optionID)
				{
					iconPrefab = this._icons[i].prefab;
					break;
				}
			}
			if (null != iconPrefab)
			{
				item.icon = (UnityEngine.Object.Instantiate(iconPrefab, item.iconHolder.position, item.iconHolder.rotation) as GameObject);
				item.icon.transform.parent = item.iconHolder;
				iconAdded = true;
			}
		}
		if (iconAdded)
		{
			UIListItemContainer container = listEntry.gameObject.GetComponent<UIListItemContainer>();
			if (null != container)
			{
				// Called only after an icon was parented, so the container picks up the new child.
				container.ScanChildren();
			}
		}
		this._items.Add(listEntry, item);
		this._itemCount++;
	}
}
