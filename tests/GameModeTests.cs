/*
 * Checks that a 3-second match is not over after 2 seconds, but is over after 4, with MatchOver
 * sent once.
 */
using UnityEngine;
using Xunit;

public class GameModeTests : Host
{
	[Fact]
	public void TheMatchEndsWhenItsTimeRunsOut()
	{
		GameMode Mode = new GameObject("Mode").AddComponent<GameMode>();
		Mode.m_MatchTimeLimit = 3.0f;
		int Ended = 0;
		Messenger.AddListener(Mode.gameObject, "MatchOver", () => Ended++);

		Engine.Run(2.0f);
		// Over starts true, so a false answer shows a listener wrote it.
		bool Over = true;
		Messenger<bool>.BroadcastToAllListeners("IsGameOver", ref Over);
		Assert.False(Over);

		Engine.Run(2.0f);
		Messenger<bool>.BroadcastToAllListeners("IsGameOver", ref Over);
		Assert.True(Over);
		Assert.Equal(1, Ended);
	}
}
