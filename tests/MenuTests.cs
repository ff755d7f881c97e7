/*
 * Plays runs and taps menu buttons by name to check the sound toggle, pause, escape handling, the
 * tutorial sign and two in-run items. State is read back from components, saved preferences and
 * message answers, and some checks follow a relaunch to see what was kept.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Sound, menus and the power-up effects.
/// </summary>
public class MenuTests : Play
{
	[Fact]
	public void TheSoundToggleIsKeptAcrossALaunchAndTheMixesFollowTheGame()
	{
		StartRun();
		EndRun();
		AudioMixer Mixer = AudioMixer.GetAudioMixerGameObject().GetComponent<AudioMixer>();
		// One mix is active in the menu, and still one after a run ends.
		Assert.Single(Mixer.ActiveMixes);
		Say("load Prototype");
		RunUntil(() => null != Player(), 5.0f);
		EndRun();
		Assert.Single(Mixer.ActiveMixes);
		Say("tap Sound-Button");
		Say("tap Sound-Toggle");
		Assert.True(Ask<bool>("GetIsAudioMuted"));

		Relaunch();
		StartRun();
		EndRun();
		Say("tap Sound-Button");
		// After the relaunch the toggle opens in state 0, matching the mute saved before.
		Assert.Equal(0, GameObject.Find("Sound-Toggle").GetComponent<UIStateToggleBtn>().StateNum);
		Say("tap Shop-Button");
		Engine.Run(1.0f);
		// A second after opening the shop, two mixes are active.
		Assert.Equal(2, AudioMixer.GetAudioMixerGameObject().GetComponent<AudioMixer>().ActiveMixes.Count);
	}

	[Fact]
	public void PauseStopsTheWorldUntilResumed()
	{
		StartRun();
		Engine.Run(2.0f);
		Assert.Equal("09m", GameObject.Find("Match-Time").GetComponent<SpriteText>().Text);
		Say("tap Pause-Button");
		float Paused = Ask<float>("GetDistanceTraveled");
		Engine.Run(2.0f);
		// While paused, two seconds of running leave the distance unchanged.
		Assert.Equal(Paused, Ask<float>("GetDistanceTraveled"));
		Assert.True(Shown("Pause-Panel"));
		Say("tap Resume-Button");
		Engine.Run(1.0f);
		Assert.True(Ask<float>("GetDistanceTraveled") > Paused);
	}

	[Fact]
	public void EscapeTapsTheTopButtonFirstThenQuits()
	{
		StartRun();
		EndRun();
		Engine.Run(6.0f);
		Assert.True(Shown("Facebook-Prompt-Panel"));
		Say("key escape");
		// The first escape closes the open prompt and does not quit; the second finds nothing to
		// close and quits.
		Assert.False(Shown("Facebook-Prompt-Panel"));
		Assert.False(Engine.QuitRequested);
		Say("key escape");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void TheTutorialSignClosesAndRemembersIt()
	{
		StartRun();
		Assert.True(Shown("Tutorial-Panel"));
		Say("tap Tutorial-Close");
		Assert.False(Shown("Tutorial-Panel"));
		// Closing the sign stores 1 under Tutorial1.
		Assert.Equal(1, PlayerPrefs.GetInt("Tutorial1"));
	}

	/// <summary>
	/// A run with the option held, its in-run button tapped.
	/// </summary>
	void UseItem(string Button, params int[] Options)
	{
		StartRun();
		foreach (int Option in Options)
			GiveOption(Option, 1);
		Say("load Prototype");
		// Waits up to 10 seconds for the item's button to appear in the run.
		RunUntil(() => null != GameObject.Find(Button), 10.0f);
		Say("tap " + Button);
	}

	[Fact]
	public void TheMagnetButtonStartsAMagnetAndCountsForTheMagnetTask()
	{
		UseItem("ItemButtonMagnet(Clone)", 105);
		Assert.NotNull(GameObject.Find("Item-Magnet-Field(Clone)"));
		Assert.Equal(100.0f, TaskProgress(108));
		Assert.Contains("panel Achievement-Panel: Pulled In", Program.Look());
		// Using the magnet takes its count from 1 to 0 and fills task 108 to 100.
		Assert.Equal(0, OptionCount(105));
	}

	[Fact]
	public void AnUpgradedHeadStartAttachesItsEffectToThePlayerForTheUpgradedTime()
	{
		UseItem("ItemButtonHeadStart(Clone)", 110, 111);
		Assert.NotNull(Player().transform.Find("FX-Head-Start(Clone)"));
		Engine.Run(6.0f);
		Assert.NotNull(Player().transform.Find("FX-Head-Start(Clone)"));
		Engine.Run(3.0f);
		// The effect is still attached after 6 seconds and gone by 9, so the upgraded time lies
		// between them.
		Assert.Null(Player().transform.Find("FX-Head-Start(Clone)"));
	}
}
