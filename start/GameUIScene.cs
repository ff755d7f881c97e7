using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The in-game UI scene, loaded additively by the game scene's GameManager. It holds the
	/// "Panel-Manager" the game's scripts look up by name, with the in-run HUD ("Game-UI-Panel"),
	/// the results ("End-of-Round-Panel"), the goal-complete panel and the pause panel; the shop
	/// scene's LinkGoodies puts its "Goodies-Select-Panel" there too. Beside it: the overlays
	/// (the loading panel, the pop-ups, the nuts nudge, sound, player selection, the banner ad's
	/// panels), the news panel with its own manager and the social panels with theirs.
	///
	/// Scripts that must hear the run while their panel is down either sit on a panel that stays
	/// active when dismissed (deactivateOnDismiss off: the HUD, the loading panel, the pop-ups that
	/// bring themselves in), or are labels left active under their hidden panel (each object has
	/// its own active flag; they are seen once it comes in). Other buttons are hidden with their
	/// panel, so they take no tap or Escape until it is up.
	/// </summary>
	static void BuildGameUI()
	{
		GameObject Root = Make("In-Game-UI", null);

		// The main panel manager; the game's scripts find it by name.
		UIPanelManager Manager = Make<UIPanelManager>("Panel-Manager", Root.transform);

		// Overlays: panels shown over the main panel, most brought in and put away by themselves.
		UIPanelManager Overlays = Make<UIPanelManager>("Overlay-Panel-Manager", Root.transform);

		// The loading panel GoodiesLoader brings in before the shop, and the shop puts away. It is
		// looked up by name, so it stays active while down.
		UIPanel Loading = Panel("Panel-Loading", Overlays, 0);
		Loading.deactivateOnDismiss = false;
		Loading.gameObject.active = true;
		Text("Loading-Text", Loading.transform, "Loading...");

		// Pop-ups the score label brings in for a moment: bonuses and achievements. Their text
		// stays active, as the score label looks it up when it wakes.
		UIPanel Bonus = Panel("Bonus-Panel", Overlays, 1);
		Bonus.transitions[(int)UIPanelManager.SHOW_MODE.BringInForward].animParams[0].duration = 1.5f;
		Text("Bonus-Text", Bonus.transform, string.Empty);

		UIPanel Achievement = Panel("Achievement-Panel", Overlays, 2);
		Achievement.transitions[(int)UIPanelManager.SHOW_MODE.BringInForward].animParams[0].duration = 2.5f;
		Text("Achievement-Text", Achievement.transform, string.Empty);

		// A goal completed during the run, shown for a few seconds. It listens on its own panel,
		// so the panel stays active while down.
		UIPanel GoalNow = Panel("Goal-Complete-NOW-Panel", Overlays, 3);
		GoalNow.deactivateOnDismiss = false;
		GoalNow.gameObject.active = true;
		GoalCompleteNOWListener NowListener = GoalNow.gameObject.AddComponent<GoalCompleteNOWListener>();
		NowListener._SecondsForDisplay = 3.5f;
		NowListener._Title = Text("Goal-Now-Title", GoalNow.transform, string.Empty);
		NowListener._Description = Text("Goal-Now-Description", GoalNow.transform, string.Empty);
		NowListener._IconHolderTransform = Make("Goal-Now-Icon", GoalNow.transform).transform;

		// The nudge to spend nuts once the player holds more than a thousand (every third start
		// after it was shown); it brings itself in, so it stays active while down.
		UIPanel Bucks = Panel("Bucks-Panel", Overlays, 4);
		Bucks.deactivateOnDismiss = false;
		Bucks.gameObject.active = true;
		ShowPanelOnBucks Nudge = Bucks.gameObject.AddComponent<ShowPanelOnBucks>();
		Nudge._minBucks = 1000;
		Nudge._delayTimes = 2;
		Nudge._showOnceOnly = false;
		Text("Bucks-Text", Bucks.transform, "You have lots of nuts. Spend them in the shop after the run!");
		Text("Bucks-Nuts", Bucks.transform, "0").gameObject.AddComponent<CoinListener>();
		GameUIHotkey(Button("Bucks-OK", Bucks.transform, Bucks, "Dismiss"), 3);

		// Sound and music toggles, through GlobalSettings.
		UIPanel Sound = Panel("Sound-Panel", Overlays, 5);
		AudioControlPanel Audio = Sound.gameObject.AddComponent<AudioControlPanel>();
		Text("Sound-Title", Sound.transform, "Sound");
		Audio.m_MuteAudioToggleButton = Button<UIStateToggleBtn>("Sound-Toggle", Sound.transform, Audio, "ToggleAudioMute");
		Audio.m_MuteMusicSpriteText = Text("Music-Label", Sound.transform, "Music");
		Audio.m_MuteMusicToggleButton = Button<UIStateToggleBtn>("Music-Toggle", Sound.transform, Audio, "ToggleMusicMute");
		GameUIHotkey(Button("Sound-Close", Sound.transform, Sound, "Dismiss"), 5);
		Sound.gameObject.SetActiveRecursively(false);

		// Player selection: one panel for each backend character, under its own manager;
		// PlayerSelection orders them by cost and shows the selected one. Each panel's tabs step
		// to the panels beside it, and its choose button selects its character. The default
		// character is shown until one is chosen.
		UIPanel Players = Panel("Player-Select-Panel", Overlays, 6);
		PlayerSelection Selection = Players.gameObject.AddComponent<PlayerSelection>();
		Text("Player-Select-Title", Players.transform, "Characters");
		UIPanelManager Characters = Make<UIPanelManager>("Player-Selection-Manager", Players.transform);
		Selection.m_PlayerSelectionPanelManager = Characters;
		Selection.m_PlayerSelectionPanels = new UIPanel[]
		{
			GameUIPlayerPanel("Player-Sugar", "Sugar", 300, Characters),
			GameUIPlayerPanel("Player-Rocky", "Rocky", 301, Characters),
			GameUIPlayerPanel("Player-Flash", "Flash", 302, Characters),
		};
		for (int Index = 0; Index < 3; Index++)
		{
			Transform Character = Selection.m_PlayerSelectionPanels[Index].transform;
			Tab("Character-Previous", Character, Characters, Selection.m_PlayerSelectionPanels[(Index + 2) % 3]);
			Tab("Character-Next", Character, Characters, Selection.m_PlayerSelectionPanels[(Index + 1) % 3]);
		}
		Characters.BringIn(Selection.m_PlayerSelectionPanels[0]);
		GameUIHotkey(Button("Characters-Close", Players.transform, Players, "Dismiss"), 4);
		Players.gameObject.SetActiveRecursively(false);

		// The banner ad's frame and its close button; MobclixManager puts them away at its start.
		UIPanel AdFrame = Panel("Ad-Frame-Panel", Overlays, 7);
		Text("Ad-Frame-Text", AdFrame.transform, "Advertisement");
		AdFrame.gameObject.SetActiveRecursively(false);
		UIPanel AdClose = Panel("Ad-Close-Panel", Overlays, 8);
		UIButton AdCloseButton = Button("Ad-Close-Button", AdClose.transform, null, "OnHideBanner");
		GameUIHotkey(AdCloseButton, 6);
		AdClose.gameObject.SetActiveRecursively(false);

		// The banner ad (300x250, centred), shown when a run ends alongside the game scene's
		// interstitial, and put away after a few seconds or by its close button.
		MobclixManager Banner = Make<MobclixManager>("Banner-Ad", Root.transform);
		Banner.m_AdType = MobclixManager.AdTypes.BANNER_300x250;
		Banner.m_PanelForBannerFrame = AdFrame;
		Banner.m_PanelForBannerCloseButton = AdClose;
		Banner.m_DelayOnCloseButtonForBanner = 2.0f;
		Banner.m_DefaultInterstitialDuration = 5.0f;
		AdCloseButton.scriptWithMethodToInvoke = Banner;

		// The news: MOTDHandler fetches the feed, brings its panel in when something is unread,
		// and steps through the items.
		UIPanelManager NewsManager = Make<UIPanelManager>("News-Panel-Manager", Root.transform);
		MOTDHandler News = NewsManager.gameObject.AddComponent<MOTDHandler>();
		News._MotdPanelName = "MOTD-Panel";
		News._NewsURL = ServerUrl + "news/UserGetNews";
		UIPanel NewsPanel = Panel("MOTD-Panel", NewsManager, 0);
		MOTDTextListener NewsText = NewsPanel.gameObject.AddComponent<MOTDTextListener>();
		NewsText._SpriteTextSubject = Text("News-Subject", NewsPanel.transform, string.Empty);
		NewsText._SpriteTextBody = Text("News-Body", NewsPanel.transform, string.Empty);
		NewsText._SpriteTextMessageNumber = Text("News-Number", NewsPanel.transform, string.Empty);
		GameUINewsStep("News-Previous", NewsPanel.transform, "DecrementMOTD");
		GameUINewsStep("News-Next", NewsPanel.transform, "IncrementMOTD");
		UIButton NewsExtra = Button("News-Extra", NewsPanel.transform, null, "ProcessMOTDExtra");
		NewsExtra.scriptWithMethodToInvoke = NewsExtra.gameObject.AddComponent<MOTDExtrasListener>();
		Text("News-Extra-Text", NewsExtra.transform, "More");
		GameUIHotkey(Button("News-Close", NewsPanel.transform, NewsPanel, "Dismiss"), 4);
		NewsPanel.gameObject.SetActiveRecursively(false);

		// Social: the Facebook login prompt and the friends panel that FacebookCheck brings in,
		// and the OpenFeint opt-in.
		UIPanelManager SocialManager = Make<UIPanelManager>("Social-Panel-Manager", Root.transform);
		UIPanel Prompt = Panel("Facebook-Prompt-Panel", SocialManager, 0);
		Text("Facebook-Prompt-Text", Prompt.transform, "Log in to Facebook to compare scores with your friends!");
		Button("Facebook-Prompt-Login", Prompt.transform, null, string.Empty).AddValueChangedDelegate(Pressed => SocialNetworkInterface.Facebook_Login());
		GameUIHotkey(Button("Facebook-Prompt-Close", Prompt.transform, Prompt, "Dismiss"), 4);
		Prompt.gameObject.SetActiveRecursively(false);

		UIPanel Friends = Panel("Facebook-Friends-Panel", SocialManager, 1);
		Text("Friends-Title", Friends.transform, "Friends");
		GameUIHotkey(Button("Friends-Close", Friends.transform, Friends, "Dismiss"), 4);
		Friends.gameObject.SetActiveRecursively(false);

		UIPanel Feint = Panel("OpenFeint-Intro-Panel", SocialManager, 2);
		OpenFeintIntroPanelListener FeintChoice = Make<OpenFeintIntroPanelListener>("OpenFeint-Intro-Choice", Feint.transform);
		Text("OpenFeint-Intro-Text", Feint.transform, "Join OpenFeint for leaderboards and achievements?");
		Button("OpenFeint-Approve", Feint.transform, FeintChoice, "Approve");
		GameUIHotkey(Button("OpenFeint-Decline", Feint.transform, FeintChoice, "Decline"), 5);
		Feint.gameObject.SetActiveRecursively(false);

		// Effects: the pulse when a task counts up, the hint on the shop button, the goal badge.
		BasicEffect TaskPulse = Art(Engine.Prefab("FX-Task-Update")).AddComponent<BasicEffect>();
		TaskPulse.m_Duration = 1.0f;
		BasicEffect ShopHint = Art(Engine.Prefab("FX-Goodies-Hint")).AddComponent<BasicEffect>();
		ShopHint.m_Duration = 2.0f;
		BasicEffect GoalPulse = Art(Engine.Prefab("FX-Goal-Complete")).AddComponent<BasicEffect>();
		GoalPulse.m_Duration = 1.0f;

		// The magnet the magnet button starts: a field on the "Magnet" layer that follows the
		// player and pulls in the nuts it touches, as the magnet pickup's does.
		GameObject MagnetField = Engine.Prefab("Item-Magnet-Field");
		MagnetField.layer = LayerMask.NameToLayer("Magnet");
		Box(MagnetField, new Vector3(12.0f, 12.0f, 12.0f));

		// The in-run item buttons, one row each in the HUD's list when the player owns the option.
		ItemButtonHelmet Helmet = GameUIItemButton<ItemButtonHelmet>("ItemButtonHelmet", 100);
		ItemButtonMagnet Magnet = GameUIItemButton<ItemButtonMagnet>("ItemButtonMagnet", 105);
		Magnet._magnetPrefab = MagnetField;
		Magnet._duration = 10.0f;
		Magnet._collectMegaCoral = false;
		ItemButtonHeadStart HeadStart = GameUIItemButton<ItemButtonHeadStart>("ItemButtonHeadStart", 110);

		// Panel 0, the HUD, up from the start so its scripts hear "GoodiesReady" and the run. The
		// player's IntroComplete dismisses and brings it in again, so a dismissal only hides it.
		UIPanel Hud = Panel("Game-UI-Panel", Manager, 0);
		Hud.deactivateOnDismiss = false;
		Hud.gameObject.active = true;

		ScoreListener Score = Text("Score", Hud.transform, "Score: 0").gameObject.AddComponent<ScoreListener>();
		Score.m_Preface = "Score: ";
		Score.m_BonusPanel = Bonus;
		Score.m_AchievementPanel = Achievement;

		DistanceListener Distance = Text("Distance", Hud.transform, "0m").gameObject.AddComponent<DistanceListener>();
		Distance._UpdateEveryFrame = true;
		Distance._UpdateOnGameOver = true;

		Text("Nuts", Hud.transform, "0").gameObject.AddComponent<NutTotalListener>();
		Text("Rank", Hud.transform, string.Empty).gameObject.AddComponent<CurrentRankListener>();
		GameUIGoal("Goal", Hud.transform, 1);

		GameObject ItemList = Make("Item-Button-List", Hud.transform);
		ItemList.AddComponent<UIScrollList>();
		ItemButtonListListener Items = ItemList.AddComponent<ItemButtonListListener>();
		Items._buttonPrefabs = new GameObject[] { Helmet.gameObject, Magnet.gameObject, HeadStart.gameObject };
		Items._tapToUseText = Text("Tap-To-Use", Hud.transform, "Tap to use");
		Items._buttonCountTextName = "Count";
		Items._distanceBeforeHeadStartVanishes = 150.0f;
		Items._headStartOptionID = 110;
		Items._usesBeforeTapTextHidden = 3;
		Items._tapTextHiddenPermanently = true;

		Make<TaskUpdateListener>("Task-Update", Hud.transform).TaskUpdateEffect = TaskPulse;

		// The match time: GameMode hands its timer to this gauge.
		Text("Match-Time", Hud.transform, string.Empty).gameObject.AddComponent<UIGaugeTime>();

		// The interstitial ad covers the HUD: it is hidden while the ad is up.
		Root.AddComponent<HideOnInterstitialAd>().m_ObjectsToHide = new GameObject[] { Hud.gameObject };

		// Panel 1, the results, brought in after the ad (PlayerHitListener). Its labels hear the
		// score, the game over and the leaderboard while it is down.
		UIPanel Round = Panel("End-of-Round-Panel", Manager, 1);
		Text("Round-Title", Round.transform, "Game Over");
		ScoreListener RoundScore = Text("Round-Score", Round.transform, "Score: 0").gameObject.AddComponent<ScoreListener>();
		RoundScore.m_Preface = "Score: ";
		Text("Round-Distance-Caption", Round.transform, "Distance");
		Text("Round-Distance", Round.transform, "0m").gameObject.AddComponent<DistanceListener>()._UpdateOnGameOver = true;
		Text("Round-Best-Caption", Round.transform, "Best");
		Text("Round-Best", Round.transform, "0m").gameObject.AddComponent<DistanceListener>()._ShowLongest = true;
		Text("Round-Rank", Round.transform, string.Empty).gameObject.AddComponent<CurrentRankListener>();
		GameUIGoal("Round-Goal-1", Round.transform, 1);
		GameUIGoal("Round-Goal-2", Round.transform, 2);
		GameUIGoal("Round-Goal-3", Round.transform, 3);
		Text("Round-Nuts", Round.transform, "0").gameObject.AddComponent<CoinListener>();

		// The leaderboard: rows of name and best distance, with a "Me" row.
		GameObject Row = Engine.Prefab("Leaderboard-Row");
		LeaderboardDisplay RowDisplay = Row.AddComponent<LeaderboardDisplay>();
		RowDisplay._IconObject = Art(Make("Row-Icon", Row.transform));
		RowDisplay._IconObject.AddComponent<SimpleSprite>();
		RowDisplay._Name = Text("Row-Name", Row.transform, string.Empty);
		RowDisplay._Description = Text("Row-Score", Row.transform, string.Empty);
		Leaderboards Board = Make<Leaderboards>("Leaderboard", Round.transform);
		Board._scoreList = Make<UIScrollList>("Leaderboard-List", Board.transform);
		Board._scorePrefab = RowDisplay;

		// The results' buttons, hidden with the panel until it comes in.
		Transform RoundButtons = Make("Round-Buttons", Round.transform).transform;

		// The shop: GoodiesLoader brings in "Panel-Loading", then the shop's goodies panel.
		UIButton Shop = Button("Shop-Button", RoundButtons, null, "OnPress");
		GoodiesLoader Loader = Shop.gameObject.AddComponent<GoodiesLoader>();
		Loader.m_PanelLoadingName = "Panel-Loading";
		Shop.scriptWithMethodToInvoke = Loader;
		// Each opening of the shop is also counted ("StoreOpen").
		ClickedShopButton Clicked = Shop.gameObject.AddComponent<ClickedShopButton>();
		Shop.AddValueChangedDelegate(Pressed => Clicked.Invoke("OnClickedShop", 0.0f));
		GoodieHintListener Hint = Shop.gameObject.AddComponent<GoodieHintListener>();
		Hint.CoinsToShowHint = 800;
		Hint.m_UseGoodiesHintEffect = ShopHint;

		// The news, shown while there is any; the badge counts the unread ones.
		UIButton NewsButton = Button("News-Button", RoundButtons, NewsPanel, "BringIn");
		NewsButton.gameObject.AddComponent<MOTDCountListener>()._requiredCountForVisible = 1;
		GameObject Unread = Art(Make("News-Unread", NewsButton.transform));
		Unread.AddComponent<MOTDUnreadCountListener>()._SpriteTextUnreadCount = Text("News-Unread-Count", Unread.transform, string.Empty);

		Button("Sound-Button", RoundButtons, Sound, "BringIn");
		Button("Characters-Button", RoundButtons, Players, "BringIn");

		// Facebook: the login prompt now and then while logged out, else the friends panel.
		UIButton Facebook = Button("Facebook-Button", RoundButtons, null, "OnClicked");
		FacebookCheck Check = Facebook.gameObject.AddComponent<FacebookCheck>();
		Check._PanelManager = SocialManager;
		Check._PromptPanel = Prompt;
		Check._FriendsPanel = Friends;
		Check._DaysToCheck = 5;
		Facebook.scriptWithMethodToInvoke = Check;

		// Game Center and OpenFeint (their calls are off by design), and the OpenFeint opt-in.
		SocialListener Social = Make<SocialListener>("Social", RoundButtons);
		Button("GameCenter-Leaderboard", RoundButtons, Social, "OnGameCenterDisplayLeaderboard");
		Button("GameCenter-Achievements", RoundButtons, Social, "OnGameCenterDisplayAchievements");
		Button("OpenFeint-Leaderboard", RoundButtons, Social, "OnOpenFeintDisplayCurrentLeaderboard");
		Button("OpenFeint-Achievements", RoundButtons, Social, "OnOpenFeintDisplayAchievements");
		Button("OpenFeint-Button", RoundButtons, Feint, "BringIn");

		// Escape on the results quits the game, unless a panel over them takes it.
		GameUIHotkey(Button("Quit-Button", RoundButtons, Make<QuitListener>("Quit", RoundButtons), "OnQuit"), 0);
		RoundButtons.gameObject.SetActiveRecursively(false);

		// Panel 2, a goal finished in the run, shown after the crash (PlayerHitListener), with the
		// rank bar counting up; the button moves on to the next goal, then the ad.
		UIPanel Goal = Panel("Goal-Complete-Panel", Manager, 2);
		Text("Goal-Complete-Header", Goal.transform, "Goal Complete!");
		GoalCompleteListener Complete = Make<GoalCompleteListener>("Goal-Complete", Goal.transform);
		Complete._Title = Text("Goal-Complete-Title", Goal.transform, string.Empty);
		Complete._Description = Text("Goal-Complete-Description", Goal.transform, string.Empty);
		Complete._Rank = Text("Goal-Complete-Rank", Goal.transform, string.Empty);
		Complete._Reward = Text("Goal-Complete-Reward", Goal.transform, string.Empty);
		// The reward line pops when the rank goes up (its first clip is the one played).
		Complete._Reward.gameObject.AddComponent<Animation>().AddClip(new AnimationClip("reward-pop", 0.5f), "reward-pop");
		Complete._IconHolderTransform = Make("Goal-Complete-Icon", Goal.transform).transform;
		Complete._ProgressBarHolderName = "Level-Medal-Holder";
		Make("Level-Medal-Holder", Goal.transform);
		UIProgressBar Bar = Art(Engine.Prefab("Rank-Progress-Bar")).AddComponent<UIProgressBar>();
		Text("progress-text", Bar.transform, string.Empty);
		Complete._ProgressBarPrefabs = new UIProgressBar[] { Bar };
		Complete._ProgressBarProgressTextName = "progress-text";
		Complete._EffectGoalComplete = GoalPulse;
		Complete._CoinDescriptor = "Nuts";
		UIButton Continue = Button("Goal-Complete-Continue", Goal.transform, Make<GoalCompleteButtonListener>("Goal-Continue-Listener", Goal.transform), "OnButton");
		GameUIHotkey(Continue, 2);
		Continue.gameObject.active = false;

		// Panel 3, the pause panel, in place of the HUD. The pause and resume buttons change the
		// panel as the library's tabs do and pause or resume the world (PauseListener); the
		// panel's OnBringinListener (the last child, so the panel's other scripts are on first)
		// also keeps the world paused just while it is up, so a pause panel that the player's
		// IntroComplete puts away does not leave the world paused.
		UIPanel Pause = Panel("Pause-Panel", Manager, 3);
		Pause.gameObject.AddComponent<ActOnDisable>();
		UIPanelTab PauseButton = Tab("Pause-Button", Hud.transform, Manager, Pause);
		PauseListener Pausing = PauseButton.gameObject.AddComponent<PauseListener>();
		PauseButton.scriptWithMethodToInvoke = Pausing;
		PauseButton.methodToInvoke = "Pause";
		GameUIHotkey(PauseButton, 1);
		Text("Pause-Title", Pause.transform, "Paused");
		UIPanelTab Resume = Tab("Resume-Button", Pause.transform, Manager, Hud);
		Resume.scriptWithMethodToInvoke = Pausing;
		Resume.methodToInvoke = "Unpause";
		GameUIHotkey(Resume, 2);
		Button("Pause-Sound-Button", Pause.transform, Sound, "BringIn");
		Button("Pause-Quit-Button", Pause.transform, Make<QuitListener>("Pause-Quit", Pause.transform), "OnQuit");
		Make<OnBringinListener>("Pause-World", Pause.transform);
		Pause.gameObject.SetActiveRecursively(false);

		// The HUD is the manager's panel from the start.
		Manager.BringIn(Hud);
	}

	/// <summary>
	/// Escape taps the button while it is seen; of the buttons seen, the highest priority wins.
	/// </summary>
	static void GameUIHotkey(UIButton Target, int Priority)
	{
		ButtonHotkeyListener Hotkey = Target.gameObject.AddComponent<ButtonHotkeyListener>();
		Hotkey.m_HotKey = KeyCode.Escape;
		Hotkey.m_PriorityIndex = Priority;
	}

	/// <summary>
	/// A news step button, seen while there are at least two items.
	/// </summary>
	static void GameUINewsStep(string Name, Transform Parent, string Method)
	{
		UIButton Step = Button(Name, Parent, null, Method);
		MOTDCountListener Count = Step.gameObject.AddComponent<MOTDCountListener>();
		Count._requiredCountForVisible = 2;
		Step.scriptWithMethodToInvoke = Count;
	}

	/// <summary>
	/// A goal line: its title and progress, for the goal at that place in the list.
	/// </summary>
	static void GameUIGoal(string Name, Transform Parent, int GoalIndex)
	{
		GoalListener Goal = Make<GoalListener>(Name, Parent);
		Goal._GoalIndex = GoalIndex;
		Goal._Title = Text(Name + "-Title", Goal.transform, string.Empty);
		Goal._Percent = Text(Name + "-Percent", Goal.transform, string.Empty);
		Goal._DisplayNonPersistantPercent = true;
	}

	/// <summary>
	/// A character's panel in the player selection, naming its backend option, with the button
	/// that chooses it. PlayerSelection looks the panels up while they are down, so they stay
	/// awake then.
	/// </summary>
	static UIPanel GameUIPlayerPanel(string Name, string Shown, int OptionID, UIPanelManager Selection)
	{
		UIPanel Player = Panel(Name, Selection, 0);
		Player.deactivateOnDismiss = false;
		QuavaVoAPIStoreItem Item = Player.gameObject.AddComponent<QuavaVoAPIStoreItem>();
		Item.m_OptionID = OptionID;
		Text(Name + "-Name", Player.transform, Shown);
		Button("Character-Choose", Player.transform, Item, "OnChoose");
		return Player;
	}

	/// <summary>
	/// An in-run item button prefab: the button spends the option; "Count" shows how many are held.
	/// </summary>
	static T GameUIItemButton<T>(string Name, int OptionID) where T : ItemButtonBase
	{
		GameObject Prefab = Art(Engine.Prefab(Name));
		T Item = Prefab.AddComponent<T>();
		Item._optionID = OptionID;
		UIButton Pressed = Prefab.AddComponent<UIButton>();
		Pressed.scriptWithMethodToInvoke = Item;
		Pressed.methodToInvoke = "OnUse";
		Text("Count", Prefab.transform, "0");
		return Item;
	}
}
