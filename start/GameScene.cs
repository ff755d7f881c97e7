using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The game scene: the manager that loads the in-game UI and the shop, the lifetime stats, the
	/// player's goodies, the tasks and ranks, the full-screen ad after a run, the level with its
	/// spawnables, chunks and backgrounds, the player selector with the player prefabs (each with
	/// its camera), and the scenery. The world scrolls straight at the camera (scroll angle 0), so
	/// chunk contents keep the height they are placed at; the player flies at height 2.
	/// </summary>
	static void BuildGame()
	{
		// Loads the in-game UI, then the shop once, and sends GoodiesReady.
		GameManager Manager = Make<GameManager>("GameManager", null);
		Manager.m_UIScene = Name(3);
		Manager.m_UIGoodiesScene = Name(4);

		// Lifetime stats, the match timer and the mix turned on at game over.
		GameModeFlight Mode = Make<GameModeFlight>("GameMode", null);
		Mode.m_Title = "The Reef";
		Mode.m_GameOverAudioMix = Make<AudioMix>("GameOver-Mix", Mode.transform);

		// The nuts held, the owned options, the rank and the skin.
		Make<PlayerGoodies>("PlayerGoodies", null);

		// The full-screen ad after a run; it broadcasts InterstitialAdComplete when it is done.
		// No transition panel: the ad shows as soon as it is asked for.
		MobclixManager Ad = Make<MobclixManager>("Interstitial-Ad", null);
		Ad.m_AdType = MobclixManager.AdTypes.FULL_SCREEN;

		GameTasks();

		// Effects the pickups, hazards and power-ups play.
		BasicEffect PickUp = GameEffect("FX-Pickup", 0.5f);
		BasicEffect Boost = GameEffect("FX-Boost", 2.0f);
		BasicEffect BigBoost = GameEffect("FX-Boost-Big", 2.0f);
		BasicEffect Dizzy = GameEffect("FX-Dizzy", 2.0f);
		BasicEffect NearMiss = GameEffect("FX-Near-Miss", 1.0f);
		BasicEffect BreakThrough = GameEffect("FX-Break-Through", 1.5f);
		BasicEffect Explosion = GameEffect("FX-Explosion", 2.0f);

		// The pickups: acorns (type 1, golden with the Golden Nuts upgrade), the corals (types 2
		// to 4), the dragon nut (type 5) that is the hot nut, the rotten acorn that is the bad nut,
		// and the magnet. GameModeFlight counts types 1 to 5.
		NutCollider Acorn = GamePickup<NutCollider>("Acorn", 1, 1, PickUp);
		GameObject Golden = Art(Make("Golden-Glow", Acorn.transform));
		Golden.active = false;
		Acorn._nutUpgrades = new NutCollider.SNutUpgrade[]
		{
			new NutCollider.SNutUpgrade { _value = 1, _optionID = -1 },
			new NutCollider.SNutUpgrade { _value = 2, _optionID = 120, _FX = Golden },
		};
		NutCollider GoldCoral = GamePickup<NutCollider>("Coral-Gold", 2, 10, PickUp);
		NutCollider BlueCoral = GamePickup<NutCollider>("Coral-Blue", 3, 10, PickUp);
		NutCollider RedCoral = GamePickup<NutCollider>("Coral-Red", 4, 10, PickUp);

		// The hot nut boosts the level and makes the player invincible for the boost; Hot Nut
		// Boost (121) makes it longer and stronger.
		HotNutCollider HotNut = GamePickup<HotNutCollider>("Dragon-Nut", 5, 1, PickUp);
		HotNut.m_EffectOnTarget = Boost;
		HotNut._setInvincible = true;
		HotNut._upgrades = new HotNutCollider.SUpgrade[]
		{
			new HotNutCollider.SUpgrade { _boostAmount = 2.0f, _boostDuration = 2.0f, _optionID = -1 },
			new HotNutCollider.SUpgrade { _boostAmount = 2.5f, _boostDuration = 3.0f, _targetEffect = BigBoost, _optionID = 121 },
		};

		// The bad nut is worth nothing and makes the camera wobble.
		BadNutCollider BadNut = GamePickup<BadNutCollider>("Rotten-Acorn", 1, 0, PickUp);
		BadNut.m_EffectOnTarget = Dizzy;

		// The magnet pickup gives the player a magnet field (on the Magnet layer) for a while;
		// Strong Magnet (122) gives a bigger one that also pulls gold coral.
		GameObject Field = Engine.Prefab("Magnet-Field");
		Field.layer = LayerMask.NameToLayer("Magnet");
		Box(Field, new Vector3(6.0f, 2.0f, 2.0f));
		GameObject StrongField = Engine.Prefab("Strong-Magnet-Field");
		StrongField.layer = LayerMask.NameToLayer("Magnet");
		Box(StrongField, new Vector3(9.0f, 3.0f, 3.0f));
		MagnetCollider Magnet = GamePickup<MagnetCollider>("Magnet-Pickup", 1, 1, PickUp);
		Magnet._upgrades = new MagnetCollider.SUpgrade[]
		{
			new MagnetCollider.SUpgrade { duration = 8.0f, _magnetPrefab = Field, _optionID = -1 },
			new MagnetCollider.SUpgrade { duration = 12.0f, _magnetPrefab = StrongField, _collectMegaCoral = true, _optionID = 122 },
		};

		// A coral tree: standing on the seabed, tall enough to block the player, with a near
		// zone around it. Its bark is one of three.
		GameObject Tree = Engine.Prefab("Coral-Tree");
		GameObject Trunk = Make("Tree-Trunk", Tree.transform);
		Box(Trunk, new Vector3(2.0f, 8.0f, 2.0f)).center = new Vector3(0.0f, 4.0f, 0.0f);
		Trunk.AddComponent<TreeCollider>().m_EffectBreakThrough = BreakThrough;
		GameObject TreeNear = Make("Tree-Near", Tree.transform);
		Box(TreeNear, new Vector3(6.0f, 8.0f, 4.0f)).center = new Vector3(0.0f, 4.0f, 0.0f);
		TreeNear.AddComponent<TreeProximityCollider>().m_EffectNearMiss = NearMiss;
		GameObject TreeModel = Art(Make("Tree-Model", Tree.transform));
		MeshRenderer Bark = TreeModel.GetComponent<MeshRenderer>();
		Bark.materials = new Material[] { Bark.material };
		TreeModel.AddComponent<RandomMaterial>()._materials = new Material[] { new Material(), new Material(), new Material() };

		// Dynamite: the stick hides when it is hit (so the pooled copy comes back whole), with a
		// near zone around it.
		GameObject Dynamite = Engine.Prefab("Dynamite");
		GameObject Stick = Art(Make("Dynamite-Stick", Dynamite.transform));
		Box(Stick, new Vector3(1.5f, 2.0f, 1.5f));
		DynamiteCollider Fuse = Stick.AddComponent<DynamiteCollider>();
		Fuse.m_EffectBreakThrough = Explosion;
		Fuse.m_ObjToHideOnCollide = Stick;
		GameObject DynamiteNear = Make("Dynamite-Near", Dynamite.transform);
		Box(DynamiteNear, new Vector3(6.0f, 4.0f, 4.0f));
		DynamiteNear.AddComponent<DynamiteProximityCollider>().m_EffectNearMiss = NearMiss;

		// A god ray: a shaft of light from the surface down to the seabed.
		GameObject GodRay = Art(Engine.Prefab("God-Ray"));
		Box(GodRay, new Vector3(3.0f, 20.0f, 3.0f)).center = new Vector3(0.0f, 10.0f, 0.0f);
		GodRay.AddComponent<GodRayCollider>();

		// The owl of the scripts is a shark here (GameModeFlight counts the "shark" group): it
		// slides in from the side along x to the player's lane, charges, then dashes at three
		// times the scroll speed.
		GameObject Shark = Engine.Prefab("Shark");
		OwlController Hunter = Shark.AddComponent<OwlController>();
		Hunter._trackAxis = 0;
		Hunter._owlInitialY = 40.0f;
		Hunter._owlEffectOnSpawn = GameEffect("FX-Shark-Appear", 1.0f);
		Hunter._owlEffectOnHeadShake = GameEffect("FX-Shark-Shake", 1.0f);
		Hunter._owlEffectOnCharge = GameEffect("FX-Shark-Charge", 1.0f);
		GameObject SharkBody = Make("Shark-Body", Shark.transform);
		Box(SharkBody, new Vector3(3.0f, 3.0f, 3.0f));
		OwlCollider Bite = SharkBody.AddComponent<OwlCollider>();
		Bite.m_Group = "shark";
		Bite.m_EffectBreakThrough = BreakThrough;
		GameObject SharkNear = Make("Shark-Near", Shark.transform);
		Box(SharkNear, new Vector3(8.0f, 5.0f, 5.0f));
		OwlProximityCollider Brush = SharkNear.AddComponent<OwlProximityCollider>();
		Brush.m_Group = "shark";
		Brush.m_EffectNearMiss = NearMiss;
		// The model swims out of step with other sharks; its animation events play effects.
		GameObject SharkModel = Art(Make("Shark-Model", Shark.transform));
		Animation SharkAnimation = SharkModel.AddComponent<Animation>();
		GameClip(SharkAnimation, "swim", 1.0f, WrapMode.Loop);
		GameClip(SharkAnimation, "Charge", 0.7f, WrapMode.Once);
		// Halfway through the charge the jaws snap.
		AnimationEvent Snap = new AnimationEvent();
		Snap.time = 0.35f;
		Snap.functionName = "PlayBasicEffect";
		Snap.objectReferenceParameter = GameEffect("FX-Shark-Snap", 0.5f).gameObject;
		SharkAnimation["Charge"].clip.AddEvent(Snap);
		SharkModel.AddComponent<RandomAnimOffset>();
		SharkModel.AddComponent<SeriouslyPlayAnimation>();
		SharkModel.AddComponent<AnimationEventHandler>();

		// Swaying kelp for the chunks and backgrounds.
		GameObject Kelp = Art(Engine.Prefab("Kelp"));
		Animation Sway = Kelp.AddComponent<Animation>();
		GameClip(Sway, "sway", 3.0f, WrapMode.Loop);
		Kelp.AddComponent<RandomAnimOffset>();
		Kelp.AddComponent<SeriouslyPlayAnimation>();

		// The level: pools cleared for the new scene first, then the controller.
		GameObject Level = Make("Level", null);
		Level.AddComponent<GameObjectPoolManager>();
		MagicLevelController Controller = Level.AddComponent<MagicLevelController>();
		Controller._initialScrollSpeed = 12.0f;
		Controller._scrollSpeedIncrementPerPeriod = 2.0f;
		Controller._periodLength = 30.0f;
		Controller._scrollSpeedDragFactorMaxDelta = 0.2f;
		Controller._scrollAngle = 0.0f;
		Controller._spawnPrepopulateDistanceStart = 40.0f;
		Controller._spawnables = new MagicLevelController.Spawnable[]
		{
			GameSpawnable("Acorns", Acorn, 12, 4.0f, 8.0f, 3.0f),
			GameSpawnable("Gold Coral", GoldCoral, 2, 30.0f, 45.0f, 10.0f),
			GameSpawnable("Blue Coral", BlueCoral, 5, 12.0f, 20.0f, 11.0f),
			GameSpawnable("Red Coral", RedCoral, 4, 15.0f, 25.0f, 11.0f),
			GameSpawnable("Dragon Nuts", HotNut, 2, 60.0f, 90.0f, 8.0f),
			GameSpawnable("Rotten Acorns", BadNut, 2, 50.0f, 80.0f, 10.0f),
			GameSpawnable("Coral Trees", Tree.transform, 6, 12.0f, 20.0f, 12.0f),
			GameSpawnable("Dynamite", Dynamite.transform, 2, 40.0f, 70.0f, 10.0f),
			GameSpawnable("God Rays", GodRay.transform, 2, 40.0f, 60.0f, 10.0f),
			GameSpawnable("Magnets", Magnet, 1, 120.0f, 180.0f, 8.0f),
		};
		// Acorns come in trails; trees stand on the seabed at random angles; dynamite sinks from
		// above to the player's height as it comes; god rays reach down from the surface.
		Controller._spawnables[0].SpawnInAPath = true;
		Controller._spawnables[6].spawnAtPlayerHeight = false;
		Controller._spawnables[6].randomYRotation = 360.0f;
		Controller._spawnables[7].useGravity = true;
		Controller._spawnables[7].spawnHeightOffsetMin = 4.0f;
		Controller._spawnables[7].spawnHeightOffsetMax = 6.0f;
		Controller._spawnables[8].spawnAtPlayerHeight = false;
		// Waves by distance: the shallows have no hazards, the reef adds trees, dragon nuts and
		// sharks (-1), the deep adds dynamite and rotten acorns; after the deep it goes back to
		// the reef.
		Controller._waveDefinitions = new MagicLevelController.Wave[]
		{
			GameWave("Shallows", 300.0f, 0, 1, 2, 3, 8, 9),
			GameWave("Reef", 400.0f, 0, 1, 2, 3, 4, 6, 8, 9, -1),
			GameWave("Deep", 400.0f, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, -1),
		};
		Controller._waveLoopbackPoint = 1;
		// A shark every 12 seconds once ten chunks have come.
		Controller._owlPrefab = Shark;
		Controller._owlSpawnRate = 12.0f;
		Controller._owlSpawnDistance = 40.0f;
		Controller._MinDifficultyForOwls = 9;
		// No terrain sets: this controller never slides terrain.
		Controller._terrainSets = new TerrainSet[0];
		Controller._terrainSetOrder = new int[0];

		// Chunks: 40 long, their pickups placed by pool spawners at the player's height.
		GameObject CenterLine = GameChunk("Chunk-Acorn-Line", 4.0f);
		for (float Z = -12.0f; Z <= 12.0f; Z += 6.0f)
			GameSpawner(CenterLine, new Vector3(0.0f, 2.0f, Z), Acorn.gameObject);
		GameSpawner(CenterLine, new Vector3(-15.0f, 0.0f, 0.0f), Kelp);
		GameSpawner(CenterLine, new Vector3(15.0f, 0.0f, 10.0f), Kelp);

		GameObject EdgeLines = GameChunk("Chunk-Edge-Lines", 4.0f);
		for (float Z = -9.0f; Z <= 9.0f; Z += 6.0f)
		{
			GameSpawner(EdgeLines, new Vector3(-11.0f, 2.0f, Z), Acorn.gameObject);
			GameSpawner(EdgeLines, new Vector3(11.0f, 2.0f, Z), Acorn.gameObject);
		}

		// An arc of corals of any colour.
		GameObject CoralArc = GameChunk("Chunk-Coral-Arc", 4.0f);
		for (int Step = -2; Step <= 2; Step++)
		{
			GameObjectPoolSpawner Coral = GameSpawner(CoralArc, new Vector3(Step * 4.0f, 2.0f, Step * Step * 2.0f), null);
			Coral._RandomPrefabs = new GameObject[] { GoldCoral.gameObject, BlueCoral.gameObject, RedCoral.gameObject };
		}

		// A wreck: a shell rolling along the seabed, a fish darting across, acorns beside them.
		GameObject Wreck = GameChunk("Chunk-Wreck", 4.0f);
		GameObject Shell = Art(Make("Rolling-Shell", Wreck.transform));
		Shell.transform.localPosition = new Vector3(-6.0f, 0.5f, 0.0f);
		Shell.AddComponent<Rigidbody>();
		Shell.AddComponent<Prop>().activeProp = true;
		Rolling Roll = Shell.AddComponent<Rolling>();
		Roll.moveForce = 10.0f;
		Roll.gravity = 2.0f;
		GameObject Fish = Art(Make("Darting-Fish", Wreck.transform));
		Fish.transform.localPosition = new Vector3(-12.0f, 5.0f, 10.0f);
		Fish.AddComponent<Rigidbody>();
		RandomVectorMovement Dart = Fish.AddComponent<RandomVectorMovement>();
		Dart.MinSpeed = 2.0f;
		Dart.MaxSpeed = 6.0f;
		Dart.BounceOnEdge = true;
		Dart.ForceVector = Vector3.right;
		for (float Z = -12.0f; Z <= 12.0f; Z += 8.0f)
			GameSpawner(Wreck, new Vector3(5.0f, 2.0f, Z), Acorn.gameObject);

		Controller.ChunkObjectList = new MagicLevelController.ChunkList[]
		{
			GameChunkEntry(CenterLine, 0),
			GameChunkEntry(EdgeLines, 0),
			GameChunkEntry(CoralArc, 3),
			GameChunkEntry(Wreck, 6),
		};

		// Backgrounds: 80 long, kelp and rocks far to the sides.
		GameObject KelpForest = GameChunk("Background-Kelp-Forest", 8.0f);
		for (float Z = -30.0f; Z <= 30.0f; Z += 20.0f)
		{
			GameSpawner(KelpForest, new Vector3(-24.0f, 0.0f, Z), Kelp);
			GameSpawner(KelpForest, new Vector3(24.0f, 0.0f, Z + 10.0f), Kelp);
		}
		GameObject RockArch = GameChunk("Background-Rock-Arch", 8.0f);
		GameRock(RockArch, "Rock-Left", new Vector3(-22.0f, 0.0f, 0.0f));
		GameRock(RockArch, "Rock-Right", new Vector3(22.0f, 0.0f, 0.0f));
		GameRock(RockArch, "Arch-Top", new Vector3(0.0f, 16.0f, 0.0f));
		Controller.BackgroundObjectList = new GameObject[] { KelpForest, RockArch };

		// The start gate the player swims through as the run begins, an intro object of the level.
		GameObject Gate = Art(Make("Start-Gate", null));
		Gate.transform.position = new Vector3(0.0f, 2.0f, 15.0f);
		Gate.transform.localScale = new Vector3(10.0f, 8.0f, 1.0f);
		// The tutorial sign beside it, a panel the player closes; it is asked whether to hide.
		UIPanel Tutorial = Make<UIPanel>("Tutorial-Panel", null);
		Tutorial.transform.position = new Vector3(0.0f, 6.0f, 25.0f);
		Text("Tutorial-Text", Tutorial.transform, "Tilt to steer. Grab the nuts, dodge the sharks!");
		CloseThisPanel Close = Tutorial.gameObject.AddComponent<CloseThisPanel>();
		Button("Tutorial-Close", Tutorial.transform, Close, "OnClicked");
		Tutorial.BringIn();
		Controller._introObjects = new MagicLevelController.SIntroObject[]
		{
			new MagicLevelController.SIntroObject { _object = Gate, speed = 1.0f },
			new MagicLevelController.SIntroObject { _object = Tutorial.gameObject, speed = 1.0f },
		};

		// The seabed, whose texture scrolls under the player, and the water surface above. The
		// jet-pack's flames end on the seabed: a body with a box whose top lies below everything
		// that stands on it.
		GameObject Seabed = Art(Make("Seabed", null));
		Seabed.transform.position = new Vector3(0.0f, -1.0f, 40.0f);
		Seabed.transform.localScale = new Vector3(80.0f, 1.0f, 120.0f);
		Box(Seabed, new Vector3(1.0f, 0.5f, 1.0f)).center = new Vector3(0.0f, -0.25f, 0.0f);
		Seabed.AddComponent<Rigidbody>().isKinematic = true;
		Seabed.AddComponent<ScrollingUV>()._Velocity = new Vector2(0.0f, 0.5f);
		Controller._groundMesh = Seabed.GetComponent<MeshRenderer>();
		GameObject Surface = Art(Make("Water-Surface", null));
		Surface.transform.position = new Vector3(0.0f, 16.0f, 40.0f);
		Surface.transform.localScale = new Vector3(80.0f, 1.0f, 120.0f);
		Surface.AddComponent<ScrollingUV>()._Velocity = new Vector2(0.05f, 0.2f);

		// Bubbles drifting in the water; a touch on the screen blows them away.
		GameObject Bubbles = Make("Bubbles", null);
		ExplotionAtMouseclick Blow = Bubbles.AddComponent<ExplotionAtMouseclick>();
		Blow.force = 200.0f;
		Blow.radius = 30.0f;
		for (int Index = 0; Index < 4; Index++)
		{
			GameObject Bubble = Art(Make("Bubble", Bubbles.transform));
			Bubble.transform.position = new Vector3(Index * 5.0f - 8.0f, 4.0f + Index, 12.0f + Index * 3.0f);
			Bubble.AddComponent<Rigidbody>();
			Drifter Drift = Bubble.AddComponent<Drifter>();
			Drift.initVelocityRange = 2.0f;
			Drift.initAngularVelocityRange = 3.0f;
		}

		// The player: spawned at the selector by the character chosen in PlayerSelection
		// (options 300 Sugar, the default, 301 Rocky, 302 Flash).
		PlayerSelector Selector = Make<PlayerSelector>("PlayerSelector", null);
		Selector.transform.position = new Vector3(0.0f, 2.0f, 0.0f);
		Controller._playerTransform = Selector.transform;
		GamePlayerKit Kit = new GamePlayerKit();
		Kit.Crash = GameEffect("FX-Crash", 2.0f);
		Kit.Explosion = Explosion;
		Kit.HelmetOn = GameEffect("FX-Helmet-On", 1.0f);
		Kit.HelmetOff = GameEffect("FX-Helmet-Off", 1.0f);
		Kit.Invincible = GameEffect("FX-Invincible", 2.0f);
		Kit.Magnet = GameEffect("FX-Magnet", 1.0f);
		Kit.HeadStart = GameEffect("FX-Head-Start", 2.0f);
		Kit.Helmet = Art(Engine.Prefab("Helmet"));
		Kit.DoubleHelmet = Art(Engine.Prefab("Double-Helmet"));
		PlayerController Sugar = GamePlayer("Sugar", Kit);
		PlayerController Rocky = GamePlayer("Rocky", Kit);
		PlayerController Flash = GamePlayer("Flash", Kit);
		Selector.m_PlayerInfos = new PlayerSelector.PlayerInfo[]
		{
			new PlayerSelector.PlayerInfo { m_Prefab = Sugar.gameObject, m_OptionID = 300, m_Icon = new Texture2D(64, 64) },
			new PlayerSelector.PlayerInfo { m_Prefab = Rocky.gameObject, m_OptionID = 301, m_Icon = new Texture2D(64, 64) },
			new PlayerSelector.PlayerInfo { m_Prefab = Flash.gameObject, m_OptionID = 302, m_Icon = new Texture2D(64, 64) },
		};

		// Flash flies in jet-pack mode: the jet always burns, it drifts right and goes left while
		// the screen is held. Its flames, on the Flame layer, come from a pool and go back to it
		// when they touch something.
		GameObject Flame = Art(Engine.Prefab("Flame-Particle"));
		Flame.layer = LayerMask.NameToLayer("Flame");
		Box(Flame, new Vector3(0.5f, 0.5f, 0.5f));
		FlameJet Jet = Engine.Prefab("Flame-Jet").AddComponent<FlameJet>();
		Jet._flamePrefab = Flame.AddComponent<FlameParticle>();
		Jet._effectOnEmit = GameEffect("FX-Jet-Glow", 0.0f);
		Make("Jet-Nozzle", Flash.transform).transform.localPosition = new Vector3(0.0f, -0.5f, -0.8f);
		Flash._JetPackMode = true;
		Flash._JetPackDirection = Vector3.right;
		Flash._autoAttack = true;
		Flash._FlameJetPrefab = Jet;
		Flash._FlameEmitPoint = "Jet-Nozzle";
	}

	/// <summary>
	/// The tasks: goals (three at a time), achievements kept across runs and tricks that give a
	/// bonus, each counted by its Task script, and the ranks that the goal score earns. The task
	/// list sits on the TaskSystem's own object, so TaskSystem has nothing to copy.
	/// </summary>
	static void GameTasks()
	{
		GameObject Tasks = Make("Tasks", null);
		Tasks.AddComponent<TaskSystem>();
		TaskListener Listener = Tasks.AddComponent<TaskListener>();
		Listener.m_MaxActiveGoals = 3;
		Listener.m_Tasks = new TaskListener.STask[]
		{
			GameTaskEntry(1, "Coral Snack", "Collect 25 coral in one swim", 50, false),
			GameTaskEntry(2, "Long Swim", "Swim 300m in one go", 50, false),
			GameTaskEntry(3, "Reef Skimmer", "Brush past 3 coral trees in one swim", 75, false),
			GameTaskEntry(4, "Safety First", "Put on a helmet", 75, false),
			GameTaskEntry(5, "Regular", "Play 5 games", 100, true),
		};
		Listener.m_Achievements = new TaskListener.STask[]
		{
			GameTaskEntry(101, "Coral Hoarder", "Collect 1000 coral", 0, true),
			GameTaskEntry(102, "Marathon", "Swim 5000m in all", 0, true),
			GameTaskEntry(103, "Shark Buster", "Break through 3 sharks", 0, true),
			GameTaskEntry(104, "New Look", "Buy an outfit", 0, true),
			GameTaskEntry(105, "Kitted Out", "Buy an upgrade", 0, true),
			GameTaskEntry(106, "Big Spender", "Spend 1000 nuts", 0, true),
			GameTaskEntry(107, "Window Shopper", "Open the shop 3 times", 0, true),
			GameTaskEntry(108, "Pulled In", "Use a magnet", 0, true),
			GameTaskEntry(109, "Quick Off The Mark", "Use a head start", 0, true),
			GameTaskEntry(110, "Splinters", "Crash into 5 coral trees", 0, true),
			GameTaskEntry(111, "Shark Bait", "Get caught by 5 sharks", 0, true),
			GameTaskEntry(112, "Kaboom", "Hit 5 sticks of dynamite", 0, true),
			GameTaskEntry(113, "Coral Trail", "Swim 500m and collect 50 coral in one swim", 0, false),
			GameTaskEntry(114, "Hunger Strike", "Swim 300m without a bite", 0, false),
			GameTaskEntry(115, "Snack Attack", "Collect 30 coral, each within 2 seconds of the last", 0, false),
		};
		Listener.m_Tricks = new TaskListener.STask[]
		{
			GameTaskEntry(201, "Near Miss", "Brush past a shark", 25, false),
			GameTaskEntry(202, "Sunbeam", "Swim through a god ray", 10, false),
			GameTaskEntry(203, "Fuse Dodger", "Brush past dynamite", 15, false),
		};

		TaskNutsCollected Snack = GameTask<TaskNutsCollected>(Tasks, 1);
		Snack.m_Type = 0;
		Snack.m_Required = 25;
		GameTask<TaskDistanceTraveled>(Tasks, 2).m_DistanceToTravel = 300.0f;
		GameTask<TaskTreesBrushed>(Tasks, 3).m_Required = 3;
		GameTask<TaskUseHelmet>(Tasks, 4).m_Required = 1;
		GameTask<TaskGamesPlayed>(Tasks, 5).m_GamesToPlay = 5;
		TaskNutsCollected Hoarder = GameTask<TaskNutsCollected>(Tasks, 101);
		Hoarder.m_Type = 0;
		Hoarder.m_Required = 1000;
		GameTask<TaskDistanceTraveled>(Tasks, 102).m_DistanceToTravel = 5000.0f;
		GameTask<TaskOwlsDestroyed>(Tasks, 103).m_Required = 3;
		GameTask<TaskBoughtNewOutfit>(Tasks, 104);
		GameTask<TaskPurchasedUpgrade>(Tasks, 105);
		GameTask<TaskSpendNuts>(Tasks, 106).m_NutsToSpend = 1000;
		GameTask<TaskOpenandCloseStore>(Tasks, 107).m_TimesToOpen = 3;
		GameTask<TaskUseMagnet>(Tasks, 108);
		GameTask<TaskUseHeadStart>(Tasks, 109);
		GameTask<TaskCollidedWithTree>(Tasks, 110);
		GameTask<TaskCollidedWithOwl>(Tasks, 111).m_Group = "shark";
		GameTask<TaskCollidedWithDynamite>(Tasks, 112);
		TaskDistanceAndNuts Trail = GameTask<TaskDistanceAndNuts>(Tasks, 113);
		Trail.m_DistanceToTravel = 500.0f;
		Trail.m_Type = 0;
		Trail.m_NutsRequired = 50;
		GameTask<TaskDistanceWithoutNuts>(Tasks, 114).m_DistanceToTravel = 300.0f;
		TaskNutsCollectedWithTimeLimit Attack = GameTask<TaskNutsCollectedWithTimeLimit>(Tasks, 115);
		Attack.m_Type = 0;
		Attack.m_Required = 30;
		Attack.m_TimeLimitForEach = 2.0f;
		TaskOwlsBrushed Near = GameTask<TaskOwlsBrushed>(Tasks, 201);
		Near.m_Required = 1;
		Near.m_Group = "shark";
		GameTask<TaskGodRaysTouched>(Tasks, 202).m_Required = 1;
		GameTask<TaskDynamiteBrushed>(Tasks, 203).m_Required = 1;

		// The ranks, each earned by its share of goal score on top of the ones before.
		PlayerRankListener Ranks = Tasks.AddComponent<PlayerRankListener>();
		Ranks._ranks = new PlayerRankListener.SRank[]
		{
			new PlayerRankListener.SRank { name = "Minnow", requiredScore = 50, rewardNuts = 250 },
			new PlayerRankListener.SRank { name = "Reef Runner", requiredScore = 75, rewardOptionID = 100 },
			new PlayerRankListener.SRank { name = "Coral Diver", requiredScore = 100, rewardNuts = 500 },
			new PlayerRankListener.SRank { name = "Shark Dodger", requiredScore = 125, rewardOptionID = 110 },
		};
	}

	static TaskListener.STask GameTaskEntry(int Id, string Name, string Description, int Score, bool Persist)
	{
		TaskListener.STask Entry = new TaskListener.STask();
		Entry.id = Id;
		Entry.name = Name;
		Entry.description = Description;
		Entry.score = Score;
		Entry.persist = Persist;
		Entry.iconPrefab = Art(Engine.Prefab("Icon-Task-" + Id));
		return Entry;
	}

	static T GameTask<T>(GameObject Tasks, int Id) where T : Task
	{
		T Counter = Tasks.AddComponent<T>();
		Counter.m_Task = Id;
		return Counter;
	}

	/// <summary>
	/// An effect prefab that lasts Duration seconds once played (0: until it is stopped).
	/// </summary>
	static BasicEffect GameEffect(string Name, float Duration)
	{
		BasicEffect Effect = Art(Engine.Prefab(Name)).AddComponent<BasicEffect>();
		Effect.m_Duration = Duration;
		return Effect;
	}

	/// <summary>
	/// A pickup prefab: its box, a spinning model, its nut type and value.
	/// </summary>
	static T GamePickup<T>(string Name, int Type, int Value, BasicEffect PickUp) where T : NutCollider
	{
		GameObject Pickup = Engine.Prefab(Name);
		Pickup.layer = LayerMask.NameToLayer("Pickups");
		Box(Pickup, new Vector3(2.0f, 2.0f, 2.0f));
		Art(Make("Model", Pickup.transform)).AddComponent<RandomRotation>()._WhichAxis = RandomRotation.Axis.Y;
		T Nut = Pickup.AddComponent<T>();
		Nut.m_Type = Type;
		Nut.m_Value = Value;
		Nut.m_EffectPickUp = PickUp;
		Nut._nutUpgrades = new NutCollider.SNutUpgrade[0];
		return Nut;
	}

	/// <summary>
	/// A spawnable that comes 70 ahead at the player's height, up to Count alive, one every
	/// GapMin to GapMax of distance, within Width either side of the middle.
	/// </summary>
	static MagicLevelController.Spawnable GameSpawnable(string Name, Component Prefab, int Count, float GapMin, float GapMax, float Width)
	{
		MagicLevelController.Spawnable Spawned = new MagicLevelController.Spawnable();
		Spawned.Name = Name;
		Spawned.prefab = Prefab.gameObject;
		Spawned.numToSpawnAtOnce = Count;
		Spawned.spawnDistance = 70.0f;
		Spawned.spawnDistanceDeltaMin = GapMin;
		Spawned.spawnDistanceDeltaMax = GapMax;
		Spawned.spawnWidth = Width;
		Spawned.spawnAtPlayerHeight = true;
		return Spawned;
	}

	static MagicLevelController.Wave GameWave(string Name, float Length, params int[] Spawnables)
	{
		MagicLevelController.Wave Wave = new MagicLevelController.Wave();
		Wave.Name = Name;
		Wave.length = Length;
		Wave.spawnableIDs = Spawnables;
		return Wave;
	}

	/// <summary>
	/// A chunk or background prefab; its SizeTemplate's z scale times 10 is its length.
	/// </summary>
	static GameObject GameChunk(string Name, float Scale)
	{
		GameObject Chunk = Engine.Prefab(Name);
		Make("SizeTemplate", Chunk.transform).transform.localScale = new Vector3(1.0f, 1.0f, Scale);
		return Chunk;
	}

	static MagicLevelController.ChunkList GameChunkEntry(GameObject Chunk, int MinDifficulty)
	{
		MagicLevelController.ChunkList Entry = new MagicLevelController.ChunkList();
		Entry.Chunk = Chunk;
		Entry.MinDifficulty = MinDifficulty;
		Entry.MaxDifficulty = 100000;
		return Entry;
	}

	/// <summary>
	/// A pool spawner in a chunk: it places one copy of the prefab where it stands.
	/// </summary>
	static GameObjectPoolSpawner GameSpawner(GameObject Chunk, Vector3 Position, GameObject Prefab)
	{
		GameObjectPoolSpawner Spawner = Make<GameObjectPoolSpawner>("Spawner", Chunk.transform);
		Spawner.transform.localPosition = Position;
		Spawner._Prefab = Prefab;
		return Spawner;
	}

	/// <summary>
	/// The effects and helmets the player prefabs share.
	/// </summary>
	class GamePlayerKit
	{
		public BasicEffect Crash;
		public BasicEffect Explosion;
		public BasicEffect HelmetOn;
		public BasicEffect HelmetOff;
		public BasicEffect Invincible;
		public BasicEffect Magnet;
		public BasicEffect HeadStart;
		public GameObject Helmet;
		public GameObject DoubleHelmet;
	}

	/// <summary>
	/// A player prefab: steered by tilt or touch across the reef, with its box and body, the
	/// animations PlayerController and PlayerHitListener play, the nut counter, the crash and
	/// power-up listeners, the effect listener, its outfits, and the camera that follows it.
	/// </summary>
	static PlayerController GamePlayer(string Name, GamePlayerKit Kit)
	{
		GameObject Player = Art(Engine.Prefab("Player-" + Name));
		Player.layer = LayerMask.NameToLayer("Player");
		Box(Player, new Vector3(2.0f, 2.0f, 2.0f));
		Player.AddComponent<Rigidbody>().isKinematic = true;

		Animation Moves = Player.AddComponent<Animation>();
		GameClip(Moves, "idle", 1.0f, WrapMode.Loop);
		GameClip(Moves, "Lvl Start Run", 2.0f, WrapMode.Once);
		GameClip(Moves, "Bank Left", 1.0f, WrapMode.Clamp);
		GameClip(Moves, "Bank Right", 1.0f, WrapMode.Clamp);
		GameClip(Moves, "Chomp 1", 0.3f, WrapMode.Once);
		GameClip(Moves, "Chomp 2", 0.3f, WrapMode.Once);
		GameClip(Moves, "Chomp 3", 0.3f, WrapMode.Once);
		GameClip(Moves, "Tree Crash", 1.5f, WrapMode.Once);

		PlayerController Controller = Player.AddComponent<PlayerController>();
		Controller._freeRangeControl = false;
		Controller._horizontalControls = PlayerController.Direction.X;
		Controller._verticalControls = PlayerController.Direction.NONE;
		Controller._movementWidth = 12.0f;
		Controller._FlameEmitPoint = string.Empty;

		Player.AddComponent<NutCollector>();

		PlayerHitListener Hit = Player.AddComponent<PlayerHitListener>();
		Hit.m_EffectTreeCollide = Kit.Crash;
		Hit.m_EffectDynamiteCollide = Kit.Explosion;
		Hit.m_EffectOwlCollide = Kit.Crash;

		// The helmet sits on the head; a second helmet (option 103) is worn as a double one.
		Make("Head", Player.transform).transform.localPosition = new Vector3(0.0f, 0.8f, 0.6f);
		HelmetPowerupListener Helmet = Player.AddComponent<HelmetPowerupListener>();
		Helmet._helmetPrefab = Kit.Helmet;
		Helmet._doubleHelmetPrefab = Kit.DoubleHelmet;
		Helmet._boneAttachName = "Head";
		Helmet._effectAttach = Kit.HelmetOn;
		Helmet._effectDetach = Kit.HelmetOff;
		Helmet._effectDowngrade = Kit.HelmetOff;

		Player.AddComponent<MagnetPowerupListener>()._magnetUseEffect = Kit.Magnet;
		Player.AddComponent<InvincibilityListener>()._FX = Kit.Invincible;

		HeadStartListener HeadStart = Player.AddComponent<HeadStartListener>();
		HeadStart._effectToAttach = Kit.HeadStart;
		HeadStart._attachPointName = string.Empty;
		HeadStart._headStartDuration = 5.0f;
		HeadStart._headStartSpeed = 4.0f;
		HeadStart._upgradedHeadStartDuration = 8.0f;
		HeadStart._upgradedHeadStartSpeed = 5.0f;
		HeadStart._invincibilityBonusTime = 2.0f;

		// Hears AttachEffect and StopAllEffects sent to the player.
		Player.AddComponent<BasicEffect>().m_Duration = 0.0f;

		// The outfits, one skin for each outfit of the store.
		PlayerSkinDefinitions Skins = Player.AddComponent<PlayerSkinDefinitions>();
		Skins.skins = new PlayerSkinDefinitions.Skin[]
		{
			GameSkin(130, Name + "-Classic"),
			GameSkin(131, Name + "-Pirate"),
			GameSkin(132, Name + "-Astronaut"),
		};
		Player.AddComponent<PlayerSkinSelector>()._skinDefinitions = Skins;

		// The score by distance across, as a plain GUI text.
		ScoreCounter Counter = Make<ScoreCounter>("Score-Counter", Player.transform);
		Counter.guitext = Counter.gameObject.AddComponent<GUIText>();
		Counter.hero = Player;

		// The camera rides behind and above the player and follows it.
		GameObject View = Make("Main Camera", Player.transform);
		View.tag = "MainCamera";
		View.transform.localPosition = new Vector3(0.0f, 3.0f, -10.0f);
		View.transform.localRotation = Quaternion.Euler(10.0f, 0.0f, 0.0f);
		View.AddComponent<Camera>();
		View.AddComponent<CameraController>()._playerObject = Player;
		return Controller;
	}

	static PlayerSkinDefinitions.Skin GameSkin(int OptionID, string MaterialName)
	{
		PlayerSkinDefinitions.Skin Skin = new PlayerSkinDefinitions.Skin();
		Skin.optionID = OptionID;
		Skin.material = new Material();
		Skin.material.name = MaterialName;
		return Skin;
	}

	static void GameClip(Animation Target, string Clip, float Length, WrapMode Mode)
	{
		Target.AddClip(new AnimationClip(Clip, Length), Clip);
		Target[Clip].wrapMode = Mode;
	}

	static void GameRock(GameObject Background, string Name, Vector3 Position)
	{
		Art(Make(Name, Background.transform)).transform.localPosition = Position;
	}
}
