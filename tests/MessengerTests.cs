/*
 * Checks that messages reach listeners on one object or on every object, answer through ref
 * arguments, differ by argument type and leave with their destroyed object.
 */
using UnityEngine;
using Xunit;

public class MessengerTests : Host
{
	[Fact]
	public void BroadcastReachesOnlyTheTargetObject()
	{
		GameObject First = new GameObject("First");
		GameObject Second = new GameObject("Second");
		int FirstHeard = 0;
		int SecondHeard = 0;
		Callback<int> OnFirst = (ref int Amount) => FirstHeard += Amount;
		Callback<int> OnSecond = (ref int Amount) => SecondHeard += Amount;
		Messenger<int>.AddListener(First, "Ping", OnFirst);
		Messenger<int>.AddListener(Second, "Ping", OnSecond);

		int Amount = 2;
		Messenger<int>.Broadcast(Second, "Ping", ref Amount);
		Assert.Equal(0, FirstHeard);
		Assert.Equal(2, SecondHeard);

		Assert.True(Messenger<int>.BroadcastToAllListeners("Ping", ref Amount));
		Assert.Equal(2, FirstHeard);
		// Broadcasting to all adds 2 to each: First goes 0 to 2, Second 2 to 4.
		Assert.Equal(4, SecondHeard);

		// Another argument type is another message, and nobody hears it.
		string Text = "x";
		Assert.False(Messenger<string>.BroadcastToAllListeners("Ping", ref Text));
	}

	[Fact]
	public void ListenersAnswerThroughRefAndGoWithTheirObject()
	{
		GameObject Owner = new GameObject("Owner");
		Messenger<int>.AddListener(Owner, "Ask", (ref int Answer) => Answer = 7);
		int Answer = 0;
		Messenger<int>.BroadcastToAllListeners("Ask", ref Answer);
		Assert.Equal(7, Answer);

		Object.DestroyImmediate(Owner);
		Answer = 0;
		// Destroying the owner removes its listener, so the broadcast returns false and Answer
		// stays 0.
		Assert.False(Messenger<int>.BroadcastToAllListeners("Ask", ref Answer));
		Assert.Equal(0, Answer);
	}
}
