/*
 * Launches and runs the game to check when the social prompt shows, that a refused login is
 * reported, that the install is reported once, retried after an offline launch, and how the rating
 * alert answers Later and Rate Now.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Social, ads and install tracking, and the rating prompt.
/// </summary>
public class PlatformTests : Play
{
	[Fact]
	public void TheFacebookPromptComesOnceEveryFewDaysWhileLoggedOut()
	{
		StartRun();
		EndRun();
		Assert.True(Shown("Facebook-Prompt-Panel"));

		Relaunch();
		StartRun();
		EndRun();
		// Right after a showing, a relaunch does not show it again, though the button still opens
		// it.
		Assert.False(Shown("Facebook-Prompt-Panel"));
		Say("tap Facebook-Button");
		Assert.True(Shown("Facebook-Prompt-Panel"));

		// Moving the last showing six days back makes it due on the next launch.
		PlayerPrefs.SetString("ShownFBPrompt", DateTime.Now.AddDays(-6).Ticks.ToString());
		Relaunch();
		StartRun();
		EndRun();
		Assert.True(Shown("Facebook-Prompt-Panel"));
	}

	[Fact]
	public void AFacebookLoginTheSignInServiceRefusesIsReported()
	{
		StartRun();
		string Failure = null;
		Messenger<string>.AddListener(new GameObject("Login-Listener"), "FacebookLoginFailed", (ref string Error) => Failure = Error);
		EndRun();
		Say("tap Facebook-Prompt-Login");
		// The refused login reaches the listener as an error string and leaves the player logged
		// out.
		Assert.NotNull(Failure);
		Assert.False(SocialNetworkInterface.IsLoggedInToFacebook);
	}

	[Fact]
	public void TheInstallIsReportedOnceAndRetriedOnTheNextLaunchWhenOffline()
	{
		Application.internetReachability = NetworkReachability.NotReachable;
		Engine.Load(Scenes.Name(0));
		Engine.Run(1.0f);
		// Offline, no conversion reaches the server.
		Assert.Empty(m_Server.Conversions);

		Relaunch();
		Engine.Load(Scenes.Name(0));
		Engine.Run(1.0f);
		// The next launch sends it once, and the third launch sends none more.
		Assert.Single(m_Server.Conversions);

		Relaunch();
		Engine.Load(Scenes.Name(0));
		Engine.Run(1.0f);
		Assert.Single(m_Server.Conversions);
	}

	/// <summary>
	/// A launch after the install is old enough and the launches many enough for the prompt.
	/// </summary>
	void LaunchWhenDue()
	{
		PlayerPrefs.SetString("RateThisInstallTime", DateTime.UtcNow.AddDays(-2).ToString());
		// Install time two days back and a launch counter of 20 make the alert due.
		PlayerPrefs.SetInt("CurrentLaunchCounter", 20);
		Relaunch();
		Engine.Load(Scenes.Name(0));
		Engine.Run(0.2f);
	}

	[Fact]
	public void TheRatingPromptAsksAgainWhenPutOffAndNotOnceRated()
	{
		LaunchWhenDue();
		Assert.Contains("alert Enjoying this game?", Program.Look());
		Say("tap Later");
		// Later opens no link.
		Assert.Null(Application.openedURL);

		LaunchWhenDue();
		Say("tap Rate Now!");
		Assert.StartsWith("market://", Application.openedURL);

		LaunchWhenDue();
		// Once rated, a due launch shows no alert.
		Assert.False(EtceteraAndroid.AlertShowing);
	}
}
