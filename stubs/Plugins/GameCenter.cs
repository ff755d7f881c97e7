// Stand-in for the Game Center plug-in's achievement data: plain data classes; nothing reaches a
// real service. Only the members the game reads are here.

public class GameCenterAchievement
{
	public bool completed;
	public float percentComplete;
}

/// <summary>
/// The game only keeps these by id and checks that one exists.
/// </summary>
public class GameCenterAchievementMetadata
{
}
