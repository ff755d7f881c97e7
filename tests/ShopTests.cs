/*
 * Takes the shop through purchases after a run: OpenShop ends a run and waits for the store's
 * rows, then each test taps rows and confirm panels and reads balance, option counts and task
 * progress back through messages. Cases cover nuts-priced gear and outfits, real-money packs
 * decided by the billing answer, and no network.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The shop and the player's balance.
/// </summary>
public class ShopTests : Play
{
	[Fact]
	public void TheStoreIsListedAndAnUpgradeBoughtWithNutsCountsOnLaterRuns()
	{
		StartRun();
		// 2000 extra nuts leave enough for the 1500-nut row below.
		Give("AddNuts", 2000);
		OpenShop();
		Assert.Equal(10, GameObject.Find("Gear-List").transform.childCount);
		int Nuts = Ask<int>("GetNuts");

		// The eighth row: Golden Nuts.
		Say("tap Gear-Buy 8");
		Assert.True(Shown("Purchase-Confirm-Other"));
		Say("tap Confirm-Other-Yes");
		Engine.Run(0.1f);
		// The price comes off in one step: from 2300, 800 remain, and the shop's balance label
		// shows the same.
		Assert.Equal(Nuts - 1500, Ask<int>("GetNuts"));
		Assert.Equal(1, OptionCount(120));
		Assert.Equal((Nuts - 1500).ToString(), GameObject.Find("Shop-Nuts-Balance").GetComponent<SpriteText>().Text);

		// Every acorn is worth two on the next run, and after a launch with the servers down.
		Say("load Prototype");
		Assert.Equal(2, NextAcornValue());
		Relaunch();
		// The doubled value must still hold with m_Server disposed before the next start.
		m_Server.Dispose();
		StartRun();
		Assert.Equal(2, NextAcornValue());
	}

	[Fact]
	public void TooFewNutsLeadToTheNutsPage()
	{
		StartRun();
		OpenShop();
		// Adding the negative of the balance brings it to zero: 340 plus -340 gives 0.
		Give("AddNuts", -Ask<int>("GetNuts"));
		Row(105).m_BuyButton.Tap();
		// One frame lets the tapped row raise its panel.
		Engine.Frame();
		Assert.True(Shown("Need-Nuts"));
		Say("tap Need-Nuts-Yes");
		Engine.Run(0.1f);
		Assert.True(Shown("Panel-MoreNuts"));
		Assert.Equal(0, OptionCount(105));
	}

	[Fact]
	public void ARealMoneyNutPackEndsInNotConnectedBecauseBillingAnswersUnpaid()
	{
		StartRun();
		OpenShop();
		int Nuts = Ask<int>("GetNuts");
		Say("tap Tab-Coins");
		Row(200).m_BuyButton.Tap();
		Engine.Frame();
		Say("tap Confirm-Nuts-Yes");
		Engine.Run(0.1f);
		Assert.True(Shown("Not-Connected"));
		// Unpaid billing leaves the balance where it was.
		Assert.Equal(Nuts, Ask<int>("GetNuts"));
	}

	[Fact]
	public void ANutPackTheStorePaysForAddsItsNuts()
	{
		StartRun();
		OpenShop();
		int Nuts = Ask<int>("GetNuts");
		// Static flag, set before the tap so the purchase gets a paid answer.
		BillingService.AnswerPaidForTests = true;
		Say("tap Tab-Coins");
		Row(201).m_BuyButton.Tap();
		Engine.Frame();
		Say("tap Confirm-Nuts-Yes");
		Engine.Run(0.1f);
		Assert.Equal(Nuts + 5000, Ask<int>("GetNuts"));
	}

	[Fact]
	public void BuyingAnOutfitCompletesItsTaskAndReselectingItOnlySetsTheSkin()
	{
		StartRun();
		Give("AddNuts", 3000);
		OpenShop();
		int Nuts = Ask<int>("GetNuts");
		Say("tap Tab-Characters");
		Say("tap Outfit-Buy 2");
		Say("tap Confirm-Other-Yes");
		Engine.Run(0.1f);
		// The second outfit costs 2000 of the 3000 given.
		Assert.Equal(Nuts - 2000, Ask<int>("GetNuts"));
		Assert.Equal(100.0f, TaskProgress(104));

		// Classic, for no nuts; then the Pirate put on again, and Classic again.
		Say("tap Outfit-Buy");
		Say("tap Confirm-Other-Yes");
		Say("tap Outfit-Play 2");
		Assert.Equal(131, Ask<int>("GetSkin"));
		// Picking an outfit already owned sets skin 131 and leaves both balance and count as they
		// were.
		Assert.Equal(Nuts - 2000, Ask<int>("GetNuts"));
		Assert.Equal(1, OptionCount(131));
		Say("tap Outfit-Play 1");
		Assert.Equal("Sugar-Classic", Player().GetComponent<MeshRenderer>().material.name);
	}

	[Fact]
	public void WithoutTheNetworkTheShopUsesItsSavedCopyAndWithoutOneSaysNotConnected()
	{
		StartRun();
		OpenShop();
		Relaunch();
		Application.internetReachability = NetworkReachability.NotReachable;
		StartRun();
		OpenShop();
		Assert.False(Shown("Not-Connected"));
		PlayerOptionParser.Option Helmet = null;
		int Option = 100;
		Messenger<int, PlayerOptionParser.Option>.BroadcastToAllListeners("GetOption", ref Option, ref Helmet);
		Assert.Equal(500, Helmet.CostBang);

		// Deleting the saved store copy leaves nothing offline, so the shop shows Not-Connected
		// and lists no rows.
		PlayerPrefs.DeleteKey("StoreData");
		Relaunch();
		Application.internetReachability = NetworkReachability.NotReachable;
		StartRun();
		EndRun();
		Say("tap Shop-Button");
		Engine.Run(1.0f);
		Assert.True(Shown("Not-Connected"));
		Assert.Null(Row(100));
	}

	[Fact]
	public void TheNutsOfARunAreAddedToTheBalanceTheShopShowsAtEachOpening()
	{
		StartRun();
		Engine.Run(15.0f);
		int Score = Ask<int>("GetNutsGrabbed");
		int Ranks = Ask<int>("GetNuts");
		OpenShop();
		Assert.True(Score > 0);
		Assert.Equal(Ranks + Score, Ask<int>("GetNuts"));

		// Back to the results; nuts come while the shop is down; it opens again.
		Say("tap Shop-Back");
		Assert.True(Shown("End-of-Round-Panel"));
		Give("AddNuts", 100);
		Say("tap Shop-Button");
		Engine.Run(0.5f);
		Assert.Equal(Ask<int>("GetNuts").ToString(), GameObject.Find("Shop-Nuts-Balance").GetComponent<SpriteText>().Text);
		// Compared to three decimals: 200/3 ≈ 66.667.
		Assert.Equal(200.0f / 3.0f, TaskProgress(107), 3);
	}
}
