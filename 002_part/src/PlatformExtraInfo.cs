/// <summary>
/// Facts about the build that the platform does not tell.
/// </summary>
public class PlatformExtraInfo
{
	/// <summary>
	/// Set for a build sold through the Amazon store; the game is built for the ordinary Android
	/// and iPhone stores.
	/// </summary>
	public static bool m_AmazonStore = false;

	public static bool IsAmazonStore()
	{
		return m_AmazonStore;
	}
}
