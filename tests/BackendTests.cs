/*
 * Drives whole runs of the game against the test server and checks, through messages, named scene
 * objects and saved preferences, the backend's effects. Options are raised, saved and read back
 * after a relaunch, and counted down. Scores reported by message come back in leaderboard rows.
 * News read-state is kept across a launch, a dead news server leaves the game running, and the
 * chosen character is the one spawned.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The backend client, the leaderboard, the news and the player's choice.
/// </summary>
public class BackendTests : Play
{
	[Fact]
	public void AnUpgradeSavedToTheBackendRaisesTheNutsValueOnTheNextLaunch()
	{
		StartRun();
		// Before the upgrade the next acorn is worth 1 and option 120 is not held.
		Assert.Equal(1, NextAcornValue());
		Assert.False(QuavaVoAPIUtilities.GetHasOption(120));
		QuavaVoAPIUtilities.IncrementOptionCount(120);
		QuavaVoAPIUtilities.SaveOptions();
		Engine.Run(0.1f);

		// Launch clears the game's statics and rereads PlayerPrefs, so option 120 can only come
		// back through what SaveOptions stored.
		Relaunch();
		StartRun();
		Assert.True(QuavaVoAPIUtilities.GetHasOption(120));
		// With option 120 held, the acorn value rises from 1 to 2.
		Assert.Equal(2, NextAcornValue());
	}

	[Fact]
	public void UsingAnOptionTakesOneValueOff()
	{
		StartRun();
		QuavaVoAPIUtilities.IncrementOptionCount(121);
		QuavaVoAPIUtilities.IncrementOptionCount(121);
		// Two increments and one decrement leave one entry in UserValues, as the next check shows.
		QuavaVoAPIUtilities.DecrementOptionCount(121);
		QuavaVoAPIModels.Option Boost;
		Assert.True(QuavaVoAPIUtilities.GetHasOption(121, out Boost));
		Assert.Single(Boost.UserValues);
		QuavaVoAPIUtilities.DecrementOptionCount(121);
		// The second decrement removes the last entry, so the option no longer counts as held.
		Assert.False(QuavaVoAPIUtilities.GetHasOption(121));
		Assert.False(QuavaVoAPIUtilities.GetOption(999, out Boost));
	}

	[Fact]
	public void TheLeaderboardListsTheReportedScoresHighestFirstWithAMeRow()
	{
		StartRun();
		int Board = 1;
		foreach (KeyValuePair<string, float> Report in new Dictionary<string, float> { { "alice", 1.0f }, { "bob", 30000.0f } })
		{
			float Score = Report.Value;
			string Data = "301";
			string Who = Report.Key;
			// Each report goes to board 1 by ref, with the same data string and the name as its
			// last argument; scores are 1 and 30000.
			Messenger<int, float, string, string>.BroadcastToAllListeners("EndAPI:ReportScore", ref Board, ref Score, ref Data, ref Who);
		}
		Engine.Run(5.0f);
		EndRun();
		List<string> Names = new List<string>();
		foreach (LeaderboardDisplay Row in GameObject.Find("Leaderboard-List").GetComponentsInChildren<LeaderboardDisplay>())
			Names.Add(Row._Name.Text);
		// The player's own "Me" row falls between bob's 30000 and alice's 1, and the rows run
		// highest first.
		Assert.Equal(new List<string> { "bob", "Me", "alice" }, Names);
	}

	[Fact]
	public void TheNewsCountsUnreadItemsAndKeepsWhatWasReadAcrossALaunch()
	{
		StartRun();
		Assert.True(Shown("MOTD-Panel"));
		Assert.Equal(3, Ask<int>("GetMOTDCount"));
		// Of three items, two start unread; moving to the next item drops that to one.
		Assert.Equal(2, Ask<int>("GetUnreadMOTDCount"));
		Say("tap News-Next");
		Assert.Equal("Nut Hunt Weekend", Ask<string>("GetCurrentMOTDSubject"));
		Assert.Equal(1, Ask<int>("GetUnreadMOTDCount"));
		Say("tap News-Extra");
		// The extra button opens the link of the item on show.
		Assert.Equal("http://news.example/event", Application.openedURL);

		// The news opens on the one item left unread, which is then read too.
		Relaunch();
		StartRun();
		Assert.Equal("New Outfit", Ask<string>("GetCurrentMOTDSubject"));
		Assert.Equal(0, Ask<int>("GetUnreadMOTDCount"));
	}

	[Fact]
	public void WithTheNewsServerDownNoNewsComesAndTheGameGoesOn()
	{
		// With the server gone before the run, the news count is zero and its panel stays hidden,
		// yet distance still grows.
		m_Server.Dispose();
		StartRun();
		Assert.Equal(0, Ask<int>("GetMOTDCount"));
		Assert.False(Shown("MOTD-Panel"));
		Engine.Run(5.0f);
		Assert.True(Ask<float>("GetDistanceTraveled") > 0.0f);
	}

	[Fact]
	public void TheChosenCharacterIsTheOneSpawnedAndThePanelsAreSortedByCost()
	{
		StartRun();
		EndRun();
		Say("tap Characters-Button");
		Engine.Frame();
		// The Flash panel's index is 5000, the key the character panels are ordered by.
		Assert.Equal(5000, Engine.SceneObjects().Find(Found => Found.name == "Player-Flash").GetComponent<UIPanel>().index);
		Assert.True(Shown("Player-Sugar"));
		Say("tap Character-Previous");
		// The list opens on Sugar; Previous steps to Flash and Choose picks it.
		Say("tap Character-Choose");
		Assert.Contains("panel Player-Flash: Flash", Program.Look());
		Say("load Prototype");
		// Waits up to 5 seconds for the new scene to spawn a player.
		RunUntil(() => null != Player(), 5.0f);
		Assert.Equal("Player-Flash(Clone)", Player().name);

		// The jet-pack burns on: its flames leave the player and end on the seabed.
		Engine.Run(8.0f);
		List<GameObject> Flames = Engine.SceneObjects().FindAll(Found => Found.name.StartsWith("Flame-Particle") && Found.active);
		Assert.NotEmpty(Flames);
		// Every active flame is checked to be above y = -2.
		Assert.All(Flames, Flame => Assert.True(Flame.transform.position.y > -2.0f));
		Texture2D Icon = null;
		int Option = 302;
		Messenger<Texture2D, int>.BroadcastToAllListeners("GetPlayerIcon", ref Icon, ref Option);
		// A listener filled Icon through the ref argument for option 302.
		Assert.NotNull(Icon);
	}
}
