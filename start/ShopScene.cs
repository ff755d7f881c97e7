using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The shop scene, loaded once by the game scene and kept across loads (MakeSingleton on its
	/// root). Its goodies panel, "Goodies-Select-Panel", is linked under the in-game UI's
	/// "Panel-Manager" by LinkGoodies and brought in there by the UI's GoodiesLoader. Inside it:
	/// the balance, the back button, the tabbed pages (gear, outfits, nut packs, stats, the
	/// need-more-nuts prompt, the error page) and the message boxes of the purchase flow. The
	/// loading panel "Panel-Loading" is the UI scene's.
	/// </summary>
	static void BuildShop()
	{
		// The root: kept across loads under the scene's name, and the link to the UI's panel
		// manager, which hands the goodies panel back to this root when a level loads.
		GameObject Root = Make("Shop-UI", null);
		Root.AddComponent<MakeSingleton>();
		LinkGoodies Link = Root.AddComponent<LinkGoodies>();
		Link.m_PanelManagerName = "Panel-Manager";

		// The goodies panel: a panel of the UI's Panel-Manager once linked, named as
		// GoodiesLoader and GoodiesBackListener bring it in and dismiss it.
		UIPanel Goodies = Make<UIPanel>("Goodies-Select-Panel", Root.transform);
		Goodies.index = 20;
		GoodiesManager Manager = Goodies.gameObject.AddComponent<GoodiesManager>();
		Manager.m_URL = ServerUrl + "store/UserGetOptions";
		Manager.m_WaitingPanelName = "Panel-Loading";
		Link.m_GoodiesObject = Manager;

		// The shop's sound mix, on while the shop is up.
		Manager.m_AudioMix = Make<AudioMix>("Shop-Audio-Mix", Goodies.transform);

		Text("Shop-Title", Goodies.transform, "Goodies");

		// The nuts held.
		Text("Shop-Nuts-Balance", Goodies.transform, "0").gameObject.AddComponent<CoinListener>();

		// Back out of the shop to the panel it was opened from; Escape taps it too.
		GoodiesBackListener Back = Goodies.gameObject.AddComponent<GoodiesBackListener>();
		Back.m_GoodiesPanel = Goodies;
		Back.m_WaitingPanelName = "Panel-Loading";
		Back.m_ParentPanelName = "Goodies-Select-Panel";
		Manager.m_BackButton = Button<UIBtnChangePanel>("Shop-Back", Goodies.transform, Back, "OnBack");
		Manager.m_BackButton.gameObject.AddComponent<ButtonHotkeyListener>().m_HotKey = KeyCode.Escape;

		// The pages, one shown at a time; the prompt to buy nuts and the error page take the
		// place of the page that was up and go back to it.
		UIPanelManager Pages = Make<UIPanelManager>("Store-Panel-Manager", Goodies.transform);
		Manager.m_TabPanel = Pages;
		Back.m_TabPanel = Pages;
		CoinPromptListener Prompt = Pages.gameObject.AddComponent<CoinPromptListener>();
		Prompt.m_CoinPanelIndex = 2;
		Prompt.m_CoinPromptPanelIndex = 4;
		GoodiesErrorListener Errors = Pages.gameObject.AddComponent<GoodiesErrorListener>();

		// Effects played on a row when a purchase goes through or fails.
		BasicEffect BuySuccess = Art(Engine.Prefab("FX-Buy-Success")).AddComponent<BasicEffect>();
		BuySuccess.m_Duration = 1.0f;
		BasicEffect BuyFail = Art(Engine.Prefab("FX-Buy-Fail")).AddComponent<BasicEffect>();
		BuyFail.m_Duration = 1.0f;

		// Page 0: gear (repeatable power-ups) and the upgrades, bought once.
		UIPanel Extras = Panel("Panel-Extras", Pages, 0);
		ShopItemList("Gear-List", Extras.transform, ShopItemRow("Gear", true, BuySuccess, BuyFail), new StoreItemListGenerator.Icon[]
		{
			ShopIcon(100, "Helmet"),
			ShopIcon(101, "Shark-Guard"),
			ShopIcon(102, "Blast-Guard"),
			ShopIcon(103, "Double-Helmet"),
			ShopIcon(105, "Magnet"),
			ShopIcon(110, "Head-Start"),
			ShopIcon(111, "Super-Head-Start"),
			ShopIcon(120, "Golden-Nuts"),
			ShopIcon(121, "Hot-Nut-Boost"),
			ShopIcon(122, "Strong-Magnet"),
		});

		// Page 1: outfits; an owned one is put on with its play button.
		UIPanel Characters = Panel("Panel-Characters", Pages, 1);
		ShopItemList("Outfit-List", Characters.transform, ShopItemRow("Outfit", true, BuySuccess, BuyFail), new StoreItemListGenerator.Icon[]
		{
			ShopIcon(130, "Classic"),
			ShopIcon(131, "Pirate"),
			ShopIcon(132, "Astronaut"),
		});

		// Page 2: nut packs for real money, bought through the in-app billing (GoodiesItem.m_IapId
		// is "draranix.option" and the option id). GoToNutsPage brings this page in by name.
		UIPanel MoreNuts = Panel("Panel-MoreNuts", Pages, 2);
		ShopItemList("Nuts-List", MoreNuts.transform, ShopItemRow("Nuts", false, BuySuccess, BuyFail), new StoreItemListGenerator.Icon[]
		{
			ShopIcon(200, "Bag-Of-Nuts"),
			ShopIcon(201, "Barrel-Of-Nuts"),
		});

		// Page 3: the lifetime stats, one row of title and value each.
		UIPanel Stats = Panel("Panel-Stats", Pages, 3);
		GameObject StatRow = Engine.Prefab("Stat-Row");
		Text("Item-Title", StatRow.transform, string.Empty);
		Text("Item-Description", StatRow.transform, string.Empty);
		GameObject StatsList = Make("Stats-List", Stats.transform);
		StatsList.AddComponent<UIScrollList>();
		StoreStatsListGenerator StatsGenerator = StatsList.AddComponent<StoreStatsListGenerator>();
		StatsGenerator._listEntryPrefab = StatRow;
		StatsGenerator._prefabItemTitle = "Item-Title";
		StatsGenerator._prefabItemDescription = "Item-Description";
		// The reset wipes the lifetime stats ("Restart"), then the page lists them again.
		Button("Stats-Reset", Stats.transform, StatsGenerator, "OnGoodiesReady").AddValueChangedDelegate(Pressed => Messenger.BroadcastToAllListeners("Restart"));

		// Page 4: the prompt when a confirmed purchase finds too few nuts.
		UIPanel CoinPrompt = Panel("Panel-Coin-Prompt", Pages, 4);
		Text("Coin-Prompt-Text", CoinPrompt.transform, "You need more nuts. Get some?");
		Button("Coin-Prompt-Yes", CoinPrompt.transform, Prompt, "OnGotoCoinsPanel");
		Button("Coin-Prompt-No", CoinPrompt.transform, Prompt, "OnGotoPreviousPanel");

		// Page 5: an error with its title, body and the button back (the texts and the single
		// button in this order, as GoodiesErrorListener reads them).
		UIPanel Error = Panel("Panel-Goodies-Error", Pages, 5);
		Text("Goodies-Error-Title", Error.transform, string.Empty);
		Text("Goodies-Error-Body", Error.transform, string.Empty);
		Button("Goodies-Error-Back", Error.transform, Errors, "OnGotoPreviousPanel");
		Errors.m_ErrorPanel = Error;

		// The tabs over the pages.
		Prompt.m_ExtrasTab = ShopTab("Tab-Extras", Goodies.transform, "Extras", Pages, Extras);
		Prompt.m_CharactersTab = ShopTab("Tab-Characters", Goodies.transform, "Outfits", Pages, Characters);
		Prompt.m_CoinsTab = ShopTab("Tab-Coins", Goodies.transform, "Nuts", Pages, MoreNuts);
		ShopTab("Tab-Stats", Goodies.transform, "Stats", Pages, Stats);

		// The shop opens on its first page; until the UI brings it in, the whole panel is asleep,
		// so GoodiesManager fetches the store each time it comes in.
		Pages.BringIn(0);
		Goodies.gameObject.SetActiveRecursively(false);

		// The message boxes GoodiesItem and GoodiesManager name, awake from the start so they hear
		// the first message. The confirm boxes also show the
		// price (real money) or the cost in nuts.
		ShopMessageBox("Purchase-Confirm-Nuts", Goodies.transform, "Buy these nuts for", "Confirm-Nuts-Price", "Confirm-Nuts-Yes", "Confirm-Nuts-No");
		ShopMessageBox("Purchase-Confirm-Other", Goodies.transform, "Buy this for nuts:", "Confirm-Other-Cost", "Confirm-Other-Yes", "Confirm-Other-No");
		ShopMessageBox("Need-Nuts", Goodies.transform, "Not enough nuts. Get more?", null, "Need-Nuts-Yes", "Need-Nuts-No");
		ShopMessageBox("Not-Connected", Goodies.transform, "Connection problems: we can't contact the store, please try again later!", null, "Not-Connected-OK", null);
	}

	/// <summary>
	/// A tab over the shop's pages that brings in its page.
	/// </summary>
	static UIPanelTab ShopTab(string Name, Transform Parent, string Shown, UIPanelManager Pages, UIPanel Page)
	{
		UIPanelTab Chosen = Tab(Name, Parent, Pages, Page);
		Chosen.Text = Shown;
		return Chosen;
	}

	/// <summary>
	/// A store row prefab: icon holder, title, description, cost, and the buy button (and, for
	/// items that can be owned, the play button shown instead once owned; both run OnBuy, which
	/// puts on an owned outfit or buys a repeatable item again). The buttons are named after the
	/// list, e.g. "Gear-Buy" and "Gear-Play".
	/// </summary>
	static GameObject ShopItemRow(string List, bool Play, BasicEffect BuySuccess, BasicEffect BuyFail)
	{
		GameObject Row = Engine.Prefab(List + "-Row");
		Row.AddComponent<UIListItemContainer>();
		GoodiesItem Item = Row.AddComponent<GoodiesItem>();
		Make("Item-Icon-Holder", Row.transform);
		Item.m_Title = Text("Item-Title", Row.transform, string.Empty);
		Item.m_Description = Text("Item-Description", Row.transform, string.Empty);
		Item.m_CostText = Text("Item-Cost", Row.transform, string.Empty);
		Item.m_BuyButton = Button(List + "-Buy", Row.transform, Item, "OnBuy");
		if (Play)
			Item.m_PlayButton = Button(List + "-Play", Row.transform, Item, "OnBuy");
		Item.m_FXBuySuccess = BuySuccess;
		Item.m_FXBuyFail = BuyFail;
		return Row;
	}

	/// <summary>
	/// A scroll list filled with one row for each listed option the store offers.
	/// </summary>
	static StoreItemListGenerator ShopItemList(string Name, Transform Parent, GameObject Row, StoreItemListGenerator.Icon[] Icons)
	{
		GameObject List = Make(Name, Parent);
		List.AddComponent<UIScrollList>();
		StoreItemListGenerator Generator = List.AddComponent<StoreItemListGenerator>();
		Generator._listEntryPrefab = Row;
		Generator._icons = Icons;
		Generator._prefabItemIconHolder = "Item-Icon-Holder";
		return Generator;
	}

	/// <summary>
	/// An option's icon, copied into its row's icon holder ("Icon-Pirate(Clone)" and so on).
	/// </summary>
	static StoreItemListGenerator.Icon ShopIcon(int OptionID, string Name)
	{
		StoreItemListGenerator.Icon Icon = new StoreItemListGenerator.Icon();
		Icon.optionID = OptionID;
		Icon.prefab = Art(Engine.Prefab("Icon-" + Name));
		return Icon;
	}

	/// <summary>
	/// A message box, found by its name; its buttons call the accept or cancel method that the
	/// caller named. The detail text (for the custom message) and cancel are left out where the
	/// box has none. A box stays awake while it is not up, to hear the next message.
	/// </summary>
	static MessageBoxListener ShopMessageBox(string Name, Transform Parent, string Shown, string Detail, string Accept, string Cancel)
	{
		GameObject BoxObject = Make(Name, Parent);
		BoxObject.AddComponent<UIPanel>().deactivateOnDismiss = false;
		MessageBoxListener Box = BoxObject.AddComponent<MessageBoxListener>();
		Text(Name + "-Text", BoxObject.transform, Shown);
		if (null != Detail)
			Box._customMessageText = Text(Detail, BoxObject.transform, string.Empty);
		Box._buttonAccept = Button(Accept, BoxObject.transform, Box, "OnButtonAccept");
		if (null != Cancel)
			Box._buttonCancel = Button(Cancel, BoxObject.transform, Box, "OnButtonCancel");
		return Box;
	}
}
