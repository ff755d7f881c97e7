// Stand-in for the Twitter Android plug-in: a plain stand-in; nothing reaches a real service.
// Nobody is signed in: the login dialog raises the login-failed event and a post raises the
// request-failed event.
using System;

// The success events are raised by a real service only.
#pragma warning disable 0067

public static class TwitterAndroid
{
	const string NoService = "stand-in: no sign-in service";

	public static void init(string consumerKey, string consumerSecret)
	{
	}

	public static bool isLoggedIn()
	{
		return false;
	}

	public static void showLoginDialog()
	{
		TwitterAndroidManager.RaiseLoginFailed(NoService);
	}

	public static void postUpdate(string update)
	{
		TwitterAndroidManager.RaiseRequestFailed(NoService);
	}
}

public static class TwitterAndroidManager
{
	public static event Action twitterInitializedEvent;
	public static event Action<string> loginDidSucceedEvent;
	public static event Action<string> loginDidFailEvent;
	public static event Action<string> requestFailedEvent;

	internal static void RaiseLoginFailed(string error)
	{
		if (loginDidFailEvent != null)
			loginDidFailEvent(error);
	}

	internal static void RaiseRequestFailed(string error)
	{
		if (requestFailedEvent != null)
			requestFailedEvent(error);
	}
}
