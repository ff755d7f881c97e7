/*
 * Fills a scroll list with the player's tracked statistics, one row per stat as a title and a
 * value text. Rows come from a "GetStats" broadcast and are rebuilt from scratch each time. A
 * rebuild happens on a "GoodiesReady" message, on each enable after Start, and once shortly after
 * Start.
 */
using UnityEngine;

public class StoreStatsListGenerator : MonoBehaviour
{
	public class Stat
	{
		public int index;

		public SpriteText title;

		public SpriteText description;
	}

	public GameObject _listEntryPrefab;

	public string _prefabItemTitle = "Item-Title";

	public string _prefabItemDescription = "Item-Description";

	private UIScrollList _scrollList;

	private int _statCount;

	private bool _started;

	private void Awake()
	{
		this._scrollList = base.GetComponent<UIScrollList>();
	}

	private void Start()
	{
		this._started = true;
		base.Invoke("OnGoodiesReady", 0.001f);
	}

	private void OnEnable()
	{
		// Unity calls the first OnEnable before Start, so the first build is left to the delayed
		// Invoke from Start; later enables rebuild at once.
		if (this._started)
		{
			this.OnGoodiesReady();
		}
		Messenger.AddListener(base.gameObject, "GoodiesReady", new Callback(this.OnGoodiesReady));
	}

	private void OnDisable()
	{
		Messenger.RemoveListener(base.gameObject, "GoodiesReady", new Callback(this.OnGoodiesReady));
	}

	private void OnGoodiesReady()
	{
		this._statCount = 0;
		this._scrollList.ClearList(true);
		this._scrollList.CalcClippingRect();
		GameModeFlight.TrackedStats trackedStats = null;
		Messenger<GameModeFlight.TrackedStats>.BroadcastToAllListeners("GetStats", ref trackedStats);
		// With no responder the stats stay null, and the list is left empty after clearing.
		if (trackedStats != null)
		{
			this.CreateNewStat("Coral Saved", trackedStats.m_NutsCollected.ToString());
			this.CreateNewStat("Most Coral Saved", Mathf.RoundToInt(trackedStats.m_MostNutsCollected).ToString());
			// Entries of m_NutsCollectedByType are read by fixed index, so the array must hold at
			// least five entries.
			this.CreateNewStat("Mega Coral Saved", trackedStats.m_NutsCollectedByType[1].ToString());
			this.CreateNewStat("Speed Boosts", trackedStats.m_NutsCollectedByType[2].ToString());
			this.CreateNewStat("Focuses", trackedStats.m_NutsCollectedByType[4].ToString());
			// Float stats are rounded to whole numbers and distances get an "m" suffix, so 1234.6
			// shows as "1235m".
			this.CreateNewStat("Longest Swim", Mathf.RoundToInt(trackedStats.m_LongestFlight).ToString() + "m");
			this.CreateNewStat("Total Distance Swam", Mathf.RoundToInt(trackedStats.m_TotalDistanceTraveled).ToString() + "m");
			this.CreateNewStat("Total Belly-Ups", trackedStats.m_DeathsTotal.ToString());
			this.CreateNewStat("Deaths By Coral", trackedStats.m_DeathsByTree.ToString());
			this.CreateNewStat("Deaths By Shark", trackedStats.m_DeathsByOwl.ToString());
			this.CreateNewStat("Deaths By Mine", trackedStats.m_DeathsByDynamite.ToString());
		}
	}

	private void CreateNewStat(string title, string description)
	{
		IUIListObject listEntry = this._scrollList.CreateItem(this._listEntryPrefab);
		StoreStatsListGenerator.Stat stat = new StoreStatsListGenerator.Stat();
		stat.index = this._statCount;
		stat.title = GameObjectHelpers.GetComponentInSpecificChild<SpriteText>(listEntry.gameObject, this._prefabItemTitle);
		stat.description = GameObjectHelpers.GetComponentInSpecificChild<SpriteText>(listEntry.gameObject, this._prefabItemDescription);
		// Text is set only in children found by the configured names; a prefab lacking one still
		// gets its row.
		if (null != stat.title)
		{
			stat.title.Text = title;
		}
		if (null != stat.description)
		{
			stat.description.Text = description;
		}
		this._statCount++;
	}
}
