/*
 * Plays whole runs in the game scene through the Play helpers: StartRun brings the application up
 * from its first scene, typed lines tilt and tap, and the game's own query messages report
 * distance, nuts, stats and task progress. Most tests end a run with EndRun, then read what the
 * results stored.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The game scene and a run.
/// </summary>
public class RunTests : Play
{
	[Fact]
	public void TheGameSceneLoadsItsUIAndTheShopOnceThenTheRunStarts()
	{
		StartRun();
		Assert.NotNull(GameObject.Find("QuavaVoAPI"));
		Assert.NotNull(GameObject.Find("SocialNetwork"));
		Assert.NotNull(GameObject.Find("RateThisApp"));
		Assert.True(Shown("Game-UI-Panel"));
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);

		// Loading the game scene again has to reuse the shop UI rather than build a second copy,
		// which Assert.Single checks by name.
		Say("load Prototype");
		RunUntil(() => null != Player() && ShopLinked(), 10.0f);
		Assert.Single(Engine.SceneObjects().FindAll(Found => Found.name == "Shop-UI"));
	}

	[Fact]
	public void TiltSteersThePlayer()
	{
		StartRun();
		Engine.Run(2.0f);
		float Start = Player().transform.position.x;
		Say("tilt 0.6");
		Engine.Run(1.0f);
		float Left = Player().transform.position.x;
		Say("tilt -0.6");
		Engine.Run(2.0f);
		Assert.NotEqual(Start, Left, 2);
		// The product is negative only when the two moves go opposite ways: Start 0, Left 2, end
		// 1.5 gives 2 × -0.5 = -1.
		Assert.True((Left - Start) * (Player().transform.position.x - Left) < 0.0f);
	}

	[Fact]
	public void CalibratingTheTiltReadsTheRestingTiltAsFlat()
	{
		Engine.Load(Scenes.TiltCalibrate);
		Say("tilt 0.4");
		Assert.Contains("text Internal Tilt: 0.40", Program.Look());
		Assert.Contains("text Calibrated Tilt: 0.40", Program.Look());
		Say("tap Calibrate");
		Engine.Run(0.1f);
		// The pattern allows a minus sign, since a value just below zero prints as -0.00.
		Assert.Matches("text Calibrated Tilt: -?0.00", Program.Look());
	}

	[Fact]
	public void TheLevelSpawnsAndScrollsAndNutsScore()
	{
		StartRun();
		// Nuts in a row count for the timed task; a gap past its limit drops it back to zero.
		RunUntil(() => TaskProgress(115) > 0.0f, 20.0f);
		// With the player's collider off no nut can be picked up, so three seconds without one are
		// taken to exceed the task's limit.
		Player().GetComponent<Collider>().enabled = false;
		Engine.Run(3.0f);
		Assert.Equal(0.0f, TaskProgress(115));
		Player().GetComponent<Collider>().enabled = true;

		Engine.Run(20.0f);
		Assert.True(Ask<float>("GetDistanceTraveled") > 100.0f);
		int Score = Ask<int>("GetNutsGrabbed");
		Assert.True(Score > 0);
		// The label must match the query exactly: 37 nuts grabbed shows "Score: 37".
		Assert.Equal("Score: " + Score, GameObject.Find("Score").GetComponent<SpriteText>().Text);

		// A darting fish ahead of the player, off the origin, is pushed along.
		GameObject Fish = new GameObject("Darting-Fish");
		Fish.transform.position = new Vector3(0.0f, 5.0f, 20.0f);
		Rigidbody Body = Fish.AddComponent<Rigidbody>();
		Fish.AddComponent<RandomVectorMovement>().ForceVector = Vector3.right;
		Engine.Run(0.5f);
		Assert.True(Body.velocity.x > 0.0f);
	}

	[Fact]
	public void ASharkEndsTheRunOnceWithTheResultsAfterTheAd()
	{
		StartRun();
		Engine.Run(3.0f);
		// A shark comes ahead of the player; its jaws snap as it charges (an event of the clip).
		MagicLevelController Level = (MagicLevelController)Object.FindObjectOfType(typeof(MagicLevelController));
		Object.Instantiate(Level._owlPrefab, Player().transform.position + new Vector3(0.0f, 0.0f, 40.0f), Quaternion.identity);
		RunUntil(() => null != GameObject.Find("FX-Shark-Snap(Clone)"), 10.0f);
		// Either the full-screen ad or the goal panel may come first; the results must not show
		// yet and the game UI is gone.
		RunUntil(() => MobclixAndroid.FullScreenAdShowing || Shown("Goal-Complete-Panel"), 10.0f);
		Assert.False(Shown("End-of-Round-Panel"));
		Assert.Null(GameObject.Find("Game-UI-Panel"));

		// A tree on the way back to the start is not another crash.
		EndRun();
		GameModeFlight.TrackedStats Stats = Ask<GameModeFlight.TrackedStats>("GetStats");
		Assert.Equal(1, Stats.m_DeathsByOwl);
		Assert.Equal(1, Stats.m_DeathsTotal);
		Assert.Equal(20.0f, TaskProgress(111));
		Engine.Run(6.0f);
		Assert.NotNull(GameObject.Find("Game-UI-Panel"));
	}

	[Fact]
	public void TheHelmetAbsorbsOneHit()
	{
		StartRun();
		GiveOption(100, 1);
		Say("load Prototype");
		RunUntil(() => null != GameObject.Find("ItemButtonHelmet(Clone)"), 10.0f);
		Say("tap ItemButtonHelmet(Clone)");
		Assert.True(Ask<bool>("IsHelmetActive"));
		Assert.Equal(0, OptionCount(100));

		PlaceOnPlayer<TreeCollider>();
		Engine.Run(3.0f);
		// The tree placed on the player counts no death while the helmet is active; the one EndRun
		// places afterwards is counted as a tree death.
		Assert.Equal(0, Ask<GameModeFlight.TrackedStats>("GetStats").m_DeathsTotal);
		EndRun();
		Assert.Equal(1, Ask<GameModeFlight.TrackedStats>("GetStats").m_DeathsByTree);
	}

	[Fact]
	public void AGoalCompletesAndRaisesTheRank()
	{
		StartRun();
		Assert.Equal("Minnow", GameObject.Find("Rank").GetComponent<SpriteText>().Text);
		int Nuts = Ask<int>("GetNuts");
		RunUntil(() => Ask<int>("GetTotalGoalScore") > 0, 60.0f);
		EndRun();
		Assert.True(Ask<int>("GetSavedRank") > 0);
		// At least 250 nuts above the balance before the run, since the run's own nuts may add
		// more.
		Assert.True(Ask<int>("GetNuts") >= Nuts + 250);
	}

	[Fact]
	public void LifetimeStatsAreKeptAcrossALaunchUntilARestart()
	{
		StartRun();
		Engine.Run(5.0f);
		EndRun();
		float Longest = Ask<GameModeFlight.TrackedStats>("GetStats").m_LongestFlight;
		Assert.True(Longest > 0.0f);

		Relaunch();
		Engine.Load(Scenes.Name(2));
		Engine.Run(0.5f);
		GameModeFlight.TrackedStats Stats = Ask<GameModeFlight.TrackedStats>("GetStats");
		Assert.Equal(1, Stats.m_DeathsTotal);
		Assert.Equal(Longest, Stats.m_LongestFlight);
		Assert.Equal(Longest, Stats.m_TotalDistanceTraveled);

		// The reset on the shop's stats page wipes them, and the page shows it.
		Relaunch();
		StartRun();
		OpenShop();
		Say("tap Tab-Stats");
		Engine.Run(0.1f);
		// Two belly-ups: the run saved before the relaunch and the one EndRun ended inside
		// OpenShop.
		Assert.Contains("Total Belly-Ups | 2", Program.Look());
		Say("tap Stats-Reset");
		Assert.Contains("Total Belly-Ups | 0", Program.Look());
		Relaunch();
		Engine.Load(Scenes.Name(2));
		Engine.Run(0.5f);
		// The reset is kept, since a new launch still reads 0 deaths.
		Assert.Equal(0, Ask<GameModeFlight.TrackedStats>("GetStats").m_DeathsTotal);
	}
}
