// Stand-in for the Facebook plug-in (the iOS binding and the Android one): a plain stand-in;
// nothing reaches a real service. Nobody is signed in: a login raises the login-failed event, a
// graph request raises its failure event, posts and dialogs do nothing.
using System;
using System.Collections;
using System.Collections.Generic;

// The success events are raised by a real service only.
#pragma warning disable 0067

public static class FacebookBinding
{
	const string NoService = "stand-in: no sign-in service";

	/// <summary>
	/// The application id is ignored in this stub, while the real binding sets up its Facebook
	/// session with it.
	/// </summary>
	public static void init(string applicationId)
	{
	}

	public static bool isLoggedIn()
	{
		return false;
	}

	public static void extendAccessToken()
	{
	}

	/// <summary>
	/// This stub always gives an empty token, whereas the real binding gives the access token of
	/// the signed-in session.
	/// </summary>
	public static string getFacebookAccessToken()
	{
		return string.Empty;
	}

	public static void login()
	{
		SocialNetworkingManager.RaiseLoginFailed(NoService);
	}

	public static void loginWithRequestedPermissions(string[] permissions)
	{
		SocialNetworkingManager.RaiseLoginFailed(NoService);
	}

	public static void logout()
	{
	}

	public static void getLoggedinUsersName()
	{
	}

	public static void postMessage(string message)
	{
	}

	public static void postMessageWithLink(string message, string link, string linkName)
	{
	}

	public static void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption)
	{
	}

	public static void postImage(string pathToImage, string caption)
	{
	}

	public static void getFriends()
	{
	}

	public static void showPostMessageDialog()
	{
	}

	public static void showPostMessageDialogWithOptions(string link, string linkName, string linkToImage, string caption)
	{
	}

	public static void showDialog(string dialogType, Dictionary<string, string> options)
	{
	}

	public static void graphRequest(string graphPath, string httpMethod, Hashtable keyValueHash)
	{
		SocialNetworkingManager.RaiseCustomRequestFailed(NoService);
	}
}

public static class SocialNetworkingManager
{
	public static event Action facebookLogin;
	public static event Action<string> facebookLoginFailed;
	public static event Action<DateTime> facebookDidExtendTokenEvent;
	public static event Action<object> facebookReceivedCustomRequest;
	public static event Action<string> facebookCustomRequestFailed;
	public static event Action<string> facebookDialogCompletedWithUrl;

	internal static void RaiseLoginFailed(string error)
	{
		if (facebookLoginFailed != null)
			facebookLoginFailed(error);
	}

	internal static void RaiseCustomRequestFailed(string error)
	{
		if (facebookCustomRequestFailed != null)
			facebookCustomRequestFailed(error);
	}
}

public static class FacebookAndroid
{
	const string NoService = "stand-in: no sign-in service";

	/// <summary>
	/// The app id is ignored in this stub, while the real Android plug-in sets up its Facebook
	/// session with it.
	/// </summary>
	public static void init(string appId)
	{
	}

	public static bool isSessionValid()
	{
		return false;
	}

	public static void extendAccessToken()
	{
	}

	public static string getSessionToken()
	{
		return string.Empty;
	}

	public static void showLoginDialog()
	{
		FacebookAndroidManager.RaiseAuthFailed(NoService);
	}

	public static void showLoginDialog(string[] permissions)
	{
		FacebookAndroidManager.RaiseAuthFailed(NoService);
	}

	public static void logout()
	{
	}

	public static void showPostMessageDialog()
	{
	}

	public static void showPostMessageDialogWithOptions(string link, string linkName, string linkToImage, string caption)
	{
	}

	public static void postImage(byte[] image, string caption)
	{
	}

	public static void showDialog(string dialogType, Dictionary<string, string> parameters)
	{
	}

	public static void graphRequest(string graphPath, string httpMethod, Dictionary<string, string> parameters)
	{
		FacebookAndroidManager.RaiseGraphRequestFailed(NoService);
	}
}

public static class FacebookAndroidManager
{
	public static event Action authDidSucceedEvent;
	public static event Action<string> authDidFailEvent;
	public static event Action<string> dialogDidSucceedEvent;
	public static event Action<object> graphRequestDidSucceedEvent;
	public static event Action<string> graphRequestDidFailEvent;

	internal static void RaiseAuthFailed(string error)
	{
		if (authDidFailEvent != null)
			authDidFailEvent(error);
	}

	internal static void RaiseGraphRequestFailed(string error)
	{
		if (graphRequestDidFailEvent != null)
			graphRequestDidFailEvent(error);
	}
}
