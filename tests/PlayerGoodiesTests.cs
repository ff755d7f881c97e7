/*
 * Checks that PlayerGoodies keeps its nut balance and option counts across a relaunch, and that a
 * save read under another device identifier yields only its rank; every read and write goes
 * through Messenger broadcasts.
 */
using UnityEngine;
using Xunit;

public class PlayerGoodiesTests : Host
{
	[Fact]
	public void NutsAndOptionsAreKeptAcrossALaunch()
	{
		new GameObject("Goodies").AddComponent<PlayerGoodies>();
		int Nuts = 250;
		Messenger<int>.BroadcastToAllListeners("AddNuts", ref Nuts);
		int Option = 120;
		int Count = 2;
		Messenger<int, int>.BroadcastToAllListeners("AddOption", ref Option, ref Count);
		// Zeroed first, so a 250 can only come from the listener's answer.
		Nuts = 0;
		Messenger<int>.BroadcastToAllListeners("GetNuts", ref Nuts);
		Assert.Equal(250, Nuts);

		Relaunch();
		new GameObject("Goodies").AddComponent<PlayerGoodies>();
		Nuts = 0;
		Messenger<int>.BroadcastToAllListeners("GetNuts", ref Nuts);
		Count = 0;
		Messenger<int, int>.BroadcastToAllListeners("GetOptionCount", ref Option, ref Count);
		Assert.Equal(250, Nuts);
		Assert.Equal(2, Count);
	}

	[Fact]
	public void ASaveFromAnotherDeviceKeepsTheRankOnly()
	{
		new GameObject("Goodies").AddComponent<PlayerGoodies>();
		int Nuts = 90;
		Messenger<int>.BroadcastToAllListeners("AddNuts", ref Nuts);
		int Rank = 3;
		Messenger<int>.BroadcastToAllListeners("SetSavedRank", ref Rank);

		Relaunch();
		string Device = SystemInfo.deviceUniqueIdentifier;
		// Changed inside the try and restored in finally, so a failed assert leaves later tests
		// the real identifier.
		SystemInfo.deviceUniqueIdentifier = "another-device";
		try
		{
			new GameObject("Goodies").AddComponent<PlayerGoodies>();
			Nuts = -1;
			Messenger<int>.BroadcastToAllListeners("GetNuts", ref Nuts);
			Rank = 0;
			Messenger<int>.BroadcastToAllListeners("GetSavedRank", ref Rank);
			// The 90 nuts drop to 0 while rank 3 survives.
			Assert.Equal(0, Nuts);
			Assert.Equal(3, Rank);
		}
		finally
		{
			SystemInfo.deviceUniqueIdentifier = Device;
		}
	}
}
