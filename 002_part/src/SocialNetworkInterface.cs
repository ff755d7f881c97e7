/*
 * Wraps the iOS and Android Facebook plugins and the Android Twitter plugin behind static calls,
 * with one persistent instance supplying the inspector settings. Enabling loads post templates
 * from XML text assets, initializes each service and hooks the plugin events; posts fill a
 * template's title and caption with string.Format. Graph requests run one at a time: one stored
 * pair of callbacks takes the next success or failure event, and the queue then advances. Login
 * fetches the user's id through that queue, stores it in PlayerPrefs, and results reach the game
 * as Messenger broadcasts.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;

public class SocialNetworkInterface : MonoBehaviour
{
	public string FacebookAppID;

	/// <summary>
	/// Copied into the static _DEBUGAUTHTOKEN on the first Awake; in the editor a non-empty value
	/// stands in for both a login and an access token.
	/// </summary>
	public string _DebugAuthToken;
	public string m_TwitterKey;
	public string m_TwitterSecret;

	/// <summary>
	/// Post templates as XML text, turned into WallPost entries keyed by id by LoadWallPostData.
	/// </summary>
	public TextAsset FacebookDataSource;
	public TextAsset TwitterDataSource;

	/// <summary>
	/// A post template. Title and Caption are string.Format patterns filled from the caller's
	/// values array; for example, Caption "Scored {0}" with {"120"} gives "Scored 120".
	/// </summary>
	public class WallPost
	{
		public int ID;
		public string Title = string.Empty;
		public string Caption = string.Empty;
		public string Link = string.Empty;
		public string Img = string.Empty;
	}

	/// <summary>
	/// One entry from the me/friends reply, holding the numeric id and the name after tag decoding.
	/// </summary>
	public class FacebookFriend
	{
		public long ID;
		public string Name = string.Empty;
	}

	/// <summary>
	/// A Graph call together with its own callbacks, held in the queue until earlier requests
	/// complete.
	/// </summary>
	private class GraphRequest
	{
		public string graphPath;
		public string httpMethod;
		public Hashtable keyValueHash;
		public Action<object> successCB;
		public Action<string> failureCB;
	}

	/// <summary>
	/// PlayerPrefs key that keeps the logged-in user's Facebook id across sessions.
	/// </summary>
	private const string s_FacebookIDKey	= "fbid";

	// Cached from inspector
	public static string                s_FacebookAppID		= null;
	public static TextAsset	            s_FacebookDataSource	= null;
	public static TextAsset             s_TwitterDataSource = null;

	// Internal state
	private static bool                       m_Init				= false;
	/// <summary>
	/// Templates keyed by their int ID. Each stays null when its asset or key is missing, and the
	/// matching post call then returns without doing anything.
	/// </summary>
	private static Hashtable				  s_WallPosts			        	= null;
	private static Hashtable				  s_TwitterPosts		        	= null;
	/// <summary>
	/// Set when friends are requested before login, so that PostLogin or a failed login answers the
	/// request.
	/// </summary>
	private static bool                       m_RequestFriendsAfterLogin        = false;
	private static bool                       m_DelayLoginForID                 = false;
	private static string[]                   s_FacebookPermissions				= null;
	private static Queue<GraphRequest>        m_FacebookGraphRequests			= new Queue<GraphRequest>();
	/// <summary>
	/// Callbacks of the request now in flight. They are cleared before being invoked, so a second
	/// completion event for the same request finds nothing to call.
	/// </summary>
	private static Action<object>             m_FacebookGraphSuccessCB			= null;
	private static Action<string>             m_FacebookGraphFailedCB			= null;
	/// <summary>
	/// True from sending a request until its success or failure handler runs; while it is set, new
	/// requests wait in the queue.
	/// </summary>
	private static bool                       m_FacebookGraphRequestInProgress	= false;
	/// <summary>
	/// Post id and values kept while the Twitter login dialog is open; OnTwitterLoginSuccess sends
	/// them.
	/// </summary>
	private static int						  m_StoredTwitterPostID				= 0;
	private static string[]					  m_StoredTwitterValues				= null;

	/// <summary>
	/// Null until an id has been stored. The setter writes through to PlayerPrefs, so the value
	/// survives restarts.
	/// </summary>
	public static string FacebookID
	{
		get
		{
			if(PlayerPrefs.HasKey(s_FacebookIDKey))
			{
				return PlayerPrefs.GetString(s_FacebookIDKey);
			}
			else
			{
				return null;
			}
		}

		set
		{
			PlayerPrefs.SetString(s_FacebookIDKey, value);
		}
	}

	/// <summary>
	/// The first instance makes itself persistent and keeps the debug token; any later copy
	/// destroys itself at once.
	/// </summary>
	void Awake()
	{
		if(!m_Init)
		{
			DontDestroyOnLoad(gameObject);
			m_Init = true;

			_DEBUGAUTHTOKEN = _DebugAuthToken;
		}
		else
		{
			DestroyImmediate(gameObject);
		}
	}


	void OnEnable()
	{
		// Once an app id has been cached, later enables return here and do not subscribe the
		// plugin events a second time.
		if(null != s_FacebookAppID)
		{
			return;
		}

		s_FacebookAppID = FacebookAppID;
		s_FacebookDataSource = FacebookDataSource;

		// Facebook is set up only with a non-empty app id; the wall templates also need their
		// asset.
		if(null != s_FacebookAppID &&
		   0 < s_FacebookAppID.Length)
		{
			if(null != s_FacebookDataSource)
			{
				s_WallPosts = LoadWallPostData(s_FacebookDataSource.text);
			}

			// Asked for when Facebook_Login has to show the login dialog.
			s_FacebookPermissions = new string[] {"publish_actions"};
			FacebookInterface.init(s_FacebookAppID);

			// Refreshes any existing session at start-up; on iOS its completion also fetches a
			// missing user id.
			FacebookInterface.extendLogin();
		}

		s_TwitterDataSource = TwitterDataSource; 
		// Twitter needs both the asset and a non-empty key; otherwise s_TwitterPosts stays null.
		if((null != s_TwitterDataSource) && (m_TwitterKey != null) && (m_TwitterKey.Length > 0))
		{
			s_TwitterPosts = LoadWallPostData(s_TwitterDataSource.text);
			TwitterAndroid.init (m_TwitterKey, m_TwitterSecret);
			TwitterAndroidManager.requestFailedEvent += OnTwitterPostFail;
			TwitterAndroidManager.twitterInitializedEvent	+= OnTwitterInit;
		}

		// Both platforms' graph events go to one pair of handlers, which serve whichever request
		// is in flight.
		SocialNetworkingManager.facebookReceivedCustomRequest += OnFacebookGraphRequestSuccess;
		SocialNetworkingManager.facebookCustomRequestFailed += OnFacebookGraphRequestFailed;
		FacebookAndroidManager.graphRequestDidSucceedEvent += OnFacebookGraphRequestSuccess;
		FacebookAndroidManager.graphRequestDidFailEvent += OnFacebookGraphRequestFailed;
	}

	void OnApplicationPause(bool pause)
	{
		if(!pause)
		{
			FacebookInterface.extendLogin();			
		}
	}

	/// <summary>
	/// Routes each call to the iOS or Android plugin by Application.platform. On other platforms
	/// the void calls do nothing, and the rest return false or an empty string so callers can fall
	/// back.
	/// </summary>
	private static class FacebookInterface
	{
		public static void init(string applicationId)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				FacebookBinding.init(applicationId);
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				FacebookAndroid.init(applicationId);
			}
		}

		public static bool isLoggedIn()
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				return FacebookBinding.isLoggedIn();
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				return FacebookAndroid.isSessionValid();
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Unsubscribes itself, because extendLogin adds it again on every iOS call, then fetches
		/// the user's id only when none is stored yet.
		/// </summary>
		private static void didExtend(DateTime time)
		{
			Debug.Log ("Facebook session extended successfully");

			SocialNetworkingManager.facebookDidExtendTokenEvent -= didExtend;

			// If not already set, check for user's id
			if (FacebookID == null || FacebookID.Length == 0) {
				FacebookGraphRequest("me", "GET", new Hashtable(), new Action<object>(OnGotMe), new Action<string>(OnFailedGotMe));
			}
		}

		public static void extendLogin()
		{
			Debug.Log ("Extending facebook session");

			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				FacebookBinding.extendAccessToken();
				// Only iOS hooks didExtend; extending on Android never reaches it.
				SocialNetworkingManager.facebookDidExtendTokenEvent	+= didExtend;
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				FacebookAndroid.extendAccessToken();
			}
		}

		public static string getFacebookAccessToken()
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				return FacebookBinding.getFacebookAccessToken();
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				return FacebookAndroid.getSessionToken();
			}
			else
			{
				return string.Empty;
			}
		}

		public static bool login()
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				FacebookBinding.login();
				return true;
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				FacebookAndroid.showLoginDialog();
				return true;
			}
			else
			{
				// False tells the caller that no dialog will answer, so the caller must settle the
				// outcome itself.
				return false;
			}
		}

		public static bool loginWithRequestedPermissions(string[] permissions)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				FacebookBinding.loginWithRequestedPermissions(permissions);
				return true;
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				FacebookAndroid.showLoginDialog(permissions);
				return true;
			}
			else
			{
				return false;
			}
		}		

		public static void logout()
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				FacebookBinding.logout();
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				FacebookAndroid.logout();
			}
		}

		public static void getLoggedinUsersName()
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				FacebookBinding.getLoggedinUsersName();
			}
			else
			{
				Debug.LogWarning("Unsupported getLoggedinUsersName");
			}
		}

		public static void postMessage(string message)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				FacebookBinding.postMessage(message);
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				// Android offers only a dialog here, with the message in the caption slot and no
				// link or image.
				FacebookAndroid.showPostMessageDialogWithOptions(string.Empty, string.Empty, string.Empty, message);
			}
		}

		public static void postMessageWithLink(string message, string link, string linkName)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				FacebookBinding.postMessageWithLink(message, link, linkName);
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				FacebookAndroid.showPostMessageDialogWithOptions(link, linkName, string.Empty, message);
			}
		}

		public static void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				FacebookBinding.postMessageWithLinkAndLinkToImage(message, link, linkName, linkToImage, caption);
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				// On Android the caption argument is not passed on; the message fills the dialog's
				// caption slot.
				FacebookAndroid.showPostMessageDialogWithOptions(link, linkName, linkToImage, message);
			}
		}

		public static void postImage(string pathToImage, string caption)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				FacebookBinding.postImage(pathToImage, caption);
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				// The Android plugin takes image bytes rather than a path, so the whole file is
				// read into memory first.
				System.IO.FileStream fs = System.IO.File.OpenRead(pathToImage);
		        byte[] data = new byte[fs.Length];
		        fs.Read(data, 0, Convert.ToInt32(fs.Length));
		        fs.Close();
		                
		        FacebookAndroid.postImage(data, caption);
			}
		}

		public static void getFriends()
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				FacebookBinding.getFriends();
			}
			else
			{
				Debug.LogWarning("Unsupported getFriends");
			}
		}

		// Dialogs
		public static void showPostMessageDialog()
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				FacebookBinding.showPostMessageDialog();
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				FacebookAndroid.showPostMessageDialog();
			}
		}

		public static void showPostMessageDialogWithMessage(string message)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				FacebookBinding.showPostMessageDialogWithOptions(string.Empty, string.Empty, string.Empty, message);
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				FacebookAndroid.showPostMessageDialogWithOptions(string.Empty, string.Empty, string.Empty, message);
			}
		}

		public static void showPostMessageDialogWithOptions(string link, string linkName, string linkToImage, string caption)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				FacebookBinding.showPostMessageDialogWithOptions(link, linkName, linkToImage, caption);
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				FacebookAndroid.showPostMessageDialogWithOptions(link, linkName, linkToImage, caption);
			}
		}

		public static void showDialog(string dialogType, Dictionary<string, string> options)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				FacebookBinding.showDialog(dialogType, options);
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				FacebookAndroid.showDialog(dialogType, options);
			}
		}

		/// <summary>
		/// Returns false off-device so the caller can fail the request at once.
		/// </summary>
		public static bool graphRequest( string graphPath, string httpMethod, Hashtable keyValueHash )
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				FacebookBinding.graphRequest(graphPath, httpMethod, keyValueHash);
				return true;
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				// Android takes string pairs, so each Hashtable entry is copied with as-casts; a
				// value that is not a string becomes null, and a key that is not a string makes
				// Add throw.
				Dictionary<string, string> keyValues = new Dictionary<string, string>();
				foreach(DictionaryEntry de in keyValueHash)
				{
					keyValues.Add(de.Key as string, de.Value as string);
				}
				FacebookAndroid.graphRequest(graphPath, httpMethod, keyValues);
				return true;
			}
			else
			{
				return false;
			}
		}
	}
	
	/// <summary>
	/// Every Graph call enters here. It sends at once when idle and otherwise queues behind the
	/// request in flight, so each plugin completion event can be matched to the one stored pair of
	/// callbacks.
	/// </summary>
	private static void FacebookGraphRequest( string graphPath, string httpMethod, Hashtable keyValueHash, Action<object> successCB, Action<string> failureCB )
	{
		GraphRequest r	= new GraphRequest();
		r.graphPath		= graphPath;
		r.httpMethod	= httpMethod;
		r.keyValueHash	= keyValueHash;
		r.successCB		= successCB;
		r.failureCB		= failureCB;

		if(m_FacebookGraphRequestInProgress)
		{
			m_FacebookGraphRequests.Enqueue(r);
		}
		else
		{
			_FacebookGraphRequestImmediate(r);
		}
	}

	/// <summary>
	/// Marks the queue busy and stores r's callbacks before sending, so that whichever completion
	/// event arrives finds them.
	/// </summary>
	private static void _FacebookGraphRequestImmediate( GraphRequest r )
	{
		m_FacebookGraphRequestInProgress	= true;
		m_FacebookGraphSuccessCB			= r.successCB;
		m_FacebookGraphFailedCB				= r.failureCB;
		
		// On an unsupported platform no completion event comes, so the request fails at once.
		if(!FacebookInterface.graphRequest(r.graphPath, r.httpMethod, r.keyValueHash))
		{
			OnFacebookGraphRequestFailed("Facebook Unsupported");
		}
	}
	/// <summary>
	/// Clears the busy flag, then sends the oldest queued request if there is one; that send sets
	/// the flag again.
	/// </summary>
	private static void _FacebookGraphProcessNextRequest()
	{
		m_FacebookGraphRequestInProgress = false;

		GraphRequest r = null;
		if(0 < m_FacebookGraphRequests.Count)
		{
			r = m_FacebookGraphRequests.Dequeue();
		}

		if(null != r)
		{
			_FacebookGraphRequestImmediate(r);
		}
	}

	/// <summary>
	/// The callback runs while the busy flag is still set, so any request it makes is queued and
	/// then sent by _FacebookGraphProcessNextRequest right afterwards. For example, OnGotMe can
	/// lead to Facebook_GetFriends, which queues me/friends.
	/// </summary>
	private static void OnFacebookGraphRequestSuccess( object result )
	{
		Action<object> cb					= m_FacebookGraphSuccessCB;
		m_FacebookGraphSuccessCB			= null;
		m_FacebookGraphFailedCB				= null;

		if(null != cb)
		{
			cb(result);
		}

		_FacebookGraphProcessNextRequest();
	}
	
	/// <summary>
	/// Mirrors the success path with the failure callback. It also serves the unsupported-platform
	/// case directly from _FacebookGraphRequestImmediate; there, each queued request fails in turn
	/// as the queue drains.
	/// </summary>
	private static void OnFacebookGraphRequestFailed( string error )
	{
		Debug.Log("FailGraph:"+error);
		Action<string> cb				= m_FacebookGraphFailedCB;
		m_FacebookGraphSuccessCB		= null;
		m_FacebookGraphFailedCB			= null;

		if(null != cb)
		{
			cb(error);
		}

		_FacebookGraphProcessNextRequest();
	}

	public static bool IsLoggedInToFacebook
	{
		get
		{
			return FacebookInterface.isLoggedIn();
		}
	}

    /// <summary>
    /// When already logged in, refreshes the session and runs the post-login steps at once.
    /// Otherwise it hooks both platforms' auth events, which the handlers remove again, and shows
    /// the dialog. If no dialog can appear, the editor with a debug token counts as logged in, and
    /// anything else fails.
    /// </summary>
    public static void Facebook_Login()
    {
		if(FacebookInterface.isLoggedIn())
		{
			FacebookInterface.extendLogin();
			OnFacebookLogin();
		}
		else
		{
			Debug.Log ("FB Logging in");
			SocialNetworkingManager.facebookLogin				+= OnFacebookLogin;
			SocialNetworkingManager.facebookLoginFailed			+= OnFacebookLoginFailed;
			FacebookAndroidManager.authDidSucceedEvent	+= OnFacebookLogin;
			FacebookAndroidManager.authDidFailEvent		+= OnFacebookLoginFailed;

	        if(!FacebookInterface.loginWithRequestedPermissions(s_FacebookPermissions))
			{
				if(Application.isEditor && null != _DEBUGAUTHTOKEN && 0 < _DEBUGAUTHTOKEN.Length )
				{
					OnFacebookLogin();
				}
				else
				{
					OnFacebookLoginFailed("Facebook Unsupported");
				}
			}
		}
    }

    public static void Facebook_Logout()
    {
        FacebookInterface.logout();
    }

	/// <summary>
	/// Static copy of the inspector token, set in the first Awake.
	/// </summary>
	private static string _DEBUGAUTHTOKEN;

	/// <summary>
	/// In the editor a non-empty debug token wins; otherwise the platform token is returned, with
	/// null turned into an empty string.
	/// </summary>
	public static string Facebook_GetAuth()
	{
		if(Application.isEditor && null != _DEBUGAUTHTOKEN && 0 < _DEBUGAUTHTOKEN.Length)
		{
			return _DEBUGAUTHTOKEN;
		}

		string result = FacebookInterface.getFacebookAccessToken();
		if(null == result)
		{
		   return string.Empty;
		}
		
		return result;
	}

    public static void Facebook_PostAction(string action, Dictionary<string, string> values)
    {
        // Goes through the request queue, so its completion is not taken for another request's;
        // no callbacks.
        FacebookGraphRequest("me/" + action, "POST", new Hashtable(values), null, null);
    }

    /// <summary>
    /// Does nothing for an unknown id or when no templates loaded. Title and caption are formatted
    /// with values; link and image pass through unchanged.
    /// </summary>
    public static void Facebook_PostToWall(int id, string[] values)
    {
        if (null == s_WallPosts || !s_WallPosts.ContainsKey(id))
        {
            return;
        }

        WallPost post = (WallPost)s_WallPosts[id];
		// Handlers left by a dialog that was cancelled are detached first, so a post reports once.
		SocialNetworkingManager.facebookDialogCompletedWithUrl	-= OnFacebookPostSuccess;
		FacebookAndroidManager.dialogDidSucceedEvent -= OnFacebookPostSuccess;
		SocialNetworkingManager.facebookDialogCompletedWithUrl	+= OnFacebookPostSuccess;
		FacebookAndroidManager.dialogDidSucceedEvent += OnFacebookPostSuccess;

        // string.Format throws FormatException when a template names a placeholder beyond values,
        // such as {1} with only one value.
        FacebookInterface.showPostMessageDialogWithOptions(post.Link, string.Format(post.Title, values), post.Img, string.Format(post.Caption, values));
    }

    /// <summary>
    /// When logged out, the request is remembered and login is started; PostLogin then calls back
    /// here, and a failed login answers with an empty list.
    /// </summary>
    public static void Facebook_GetFriends()
    {
		if(!FacebookInterface.isLoggedIn())
		{
			m_RequestFriendsAfterLogin = true;
			Facebook_Login();
		}
		else
		{
			FacebookGraphRequest("me/friends", "GET", new Hashtable(), new Action<object>(OnFacebookReceivedFriends), new Action<string>(OnFacebookFriendRequestFailed));
		}
    }

    /// <summary>
    /// Opens a feed dialog addressed to userID rather than a Graph call, so it skips the request
    /// queue and reports nothing back here.
    /// </summary>
    public static void Facebook_PostToFriendWall(long userID, string link, string description)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        values["method"] = "feed";
        values["link"] = link;
        values["description"] = description;
        values["to"] = userID.ToString();

        FacebookInterface.showDialog("feed", values);
    }

    /// <summary>
    /// Takes the same dialog route as Facebook_PostToFriendWall, using the apprequests dialog.
    /// </summary>
    public static void Facebook_SendAppRequest(long userID, string message)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        values["method"] = "apprequests";

        values["message"] = message;
        values["to"] = userID.ToString();

        FacebookInterface.showDialog("apprequests", values);
    }

	/// <summary>
	/// When logged out, keeps id and values, hooks the login events and shows the dialog;
	/// OnTwitterLoginSuccess then calls back here to post. Only the caption template is used,
	/// formatted with values.
	/// </summary>
	public static void Twitter_Post(int id, string[] values)
	{
		if(null == s_TwitterPosts || !s_TwitterPosts.ContainsKey(id))
		{
			return;
		}

		bool loggedIn = false;
		loggedIn = TwitterAndroid.isLoggedIn();

		if(loggedIn == false)
		{	
			m_StoredTwitterPostID = id;
			m_StoredTwitterValues = values;
			TwitterAndroidManager.loginDidSucceedEvent += OnTwitterLoginSuccess;
			TwitterAndroidManager.loginDidFailEvent += OnTwitterLoginFail; 

			TwitterAndroid.showLoginDialog();
		}
		else
		{
			WallPost post = (WallPost)s_TwitterPosts[id];
			TwitterAndroid.postUpdate(string.Format(post.Caption, values));
		}
	}

	static void OnTwitterInit()
	{
		Debug.Log ("Twitter ready");
	}
    
	static void OnTwitterPostFail(string error)
	{
		Debug.Log ("Twitter post failed:"+error);
	}

	/// <summary>
	/// Unhooks both login handlers so the next Twitter_Post subscribes them afresh; the stored post
	/// is not sent.
	/// </summary>
	static void OnTwitterLoginFail(string error)
	{
		Debug.Log ("Login fail:"+error);
		TwitterAndroidManager.loginDidSucceedEvent -= OnTwitterLoginSuccess;
		TwitterAndroidManager.loginDidFailEvent -= OnTwitterLoginFail; 
	}

	/// <summary>
	/// Repeats the post with the stored id and values; if the plugin still reports logged out, this
	/// starts another login.
	/// </summary>
	static void OnTwitterLoginSuccess(string empty)
	{
		Debug.Log ("Twitter login succesful");
		TwitterAndroidManager.loginDidSucceedEvent -= OnTwitterLoginSuccess;
		TwitterAndroidManager.loginDidFailEvent -= OnTwitterLoginFail;
		Twitter_Post(m_StoredTwitterPostID, m_StoredTwitterValues);
	}
  
	/// <summary>
	/// Detaches all four login handlers so each login reports once, then asks Graph for "me". Both
	/// outcomes end in PostLogin, so login is announced only after that reply.
	/// </summary>
	private static void OnFacebookLogin()
	{
		SocialNetworkingManager.facebookLogin				-= OnFacebookLogin;
		SocialNetworkingManager.facebookLoginFailed			-= OnFacebookLoginFailed;
		FacebookAndroidManager.authDidSucceedEvent	-= OnFacebookLogin;
		FacebookAndroidManager.authDidFailEvent		-= OnFacebookLoginFailed;

		// In case the id was not stored, get it now
		FacebookGraphRequest("me", "GET", new Hashtable(), new Action<object>(OnGotMe), new Action<string>(OnFailedGotMe));
	}

	/// <summary>
	/// Answers a friends request held over from before login, then broadcasts FacebookLoggedIn. The
	/// flag is cleared first and friends are requested only when logged in, so this cannot start
	/// another login. In the editor with a debug token, the "me" request fails, so this path sends
	/// the empty friends list.
	/// </summary>
	private static void PostLogin()
	{
		if(m_RequestFriendsAfterLogin)
		{
			m_RequestFriendsAfterLogin = false;

			if(IsLoggedInToFacebook)
			{
				Facebook_GetFriends();
			}
			else
			{
				SendFacebookFriendsError();
			}
		}

		Messenger.BroadcastToAllListeners("FacebookLoggedIn");
	}
	
	/// <summary>
	/// Removes the same handlers as a successful login, answers any pending friends request with an
	/// empty list, and passes the error on.
	/// </summary>
	private static void OnFacebookLoginFailed(string error)
	{
		Debug.LogWarning("Facebook FailLogin:"+error);
		SocialNetworkingManager.facebookLogin			-= OnFacebookLogin;
		SocialNetworkingManager.facebookLoginFailed		-= OnFacebookLoginFailed;
		FacebookAndroidManager.authDidSucceedEvent	-= OnFacebookLogin;
		FacebookAndroidManager.authDidFailEvent		-= OnFacebookLoginFailed;

		if(m_RequestFriendsAfterLogin)
		{
			m_RequestFriendsAfterLogin = false;
			SendFacebookFriendsError();
		}

		Messenger<string>.BroadcastToAllListeners("FacebookLoginFailed",ref error);
	}

	/// <summary>
	/// The reply is cast to Hashtable, so any other type throws here. A present id overwrites any
	/// stored one.
	/// </summary>
	private static void OnGotMe(object result)
	{
		if(((Hashtable)result).Contains("id"))
		{
			FacebookID = (string)((Hashtable)result)["id"];
			
			Debug.Log("Storing id:"+FacebookID);
		}

		PostLogin();
	}

	/// <summary>
	/// Reached as a failure callback with the error string. Login still counts as done, with no id
	/// stored.
	/// </summary>
	private static void OnFailedGotMe(object result)
	{
		Debug.Log ("No userID");

		PostLogin();
	}

	/// <summary>
	/// Any completed dialog counts as a successful post. The handlers are then removed so the next
	/// post subscribes afresh.
	/// </summary>
	private static void OnFacebookPostSuccess(string querystring)
	{
		bool success = true;
		Messenger<bool>.BroadcastToAllListeners("OnFacebookPost",ref success);
		
		SocialNetworkingManager.facebookDialogCompletedWithUrl	-= OnFacebookPostSuccess;
		FacebookAndroidManager.dialogDidSucceedEvent -= OnFacebookPostSuccess;
	}
	
	/// <summary>
	/// Builds one slot per item in the data list; for example, [{id:"42",name:"A"}] gives one
	/// friend with ID 42. An item lacking id or name leaves a null slot at its index, and an id
	/// that is not a number makes Int64.Parse throw.
	/// </summary>
	private static void OnFacebookReceivedFriends(object result)
	{
		ArrayList friendsWithInfo;
		if(((Hashtable)result).Contains("data"))
		{
			friendsWithInfo = (ArrayList)((Hashtable)result)["data"];
		}
		else
		{
			friendsWithInfo = new ArrayList();
		}

		FacebookFriend[] friendsList = new FacebookFriend[friendsWithInfo.Count];

		for(int i = 0; i < friendsWithInfo.Count; i++)
		{
			Hashtable friend = friendsWithInfo[i] as Hashtable;
			if(friend.Contains("id") && friend.Contains("name"))
			{
				friendsList[i] = new FacebookFriend();
				friendsList[i].ID = Int64.Parse(friend["id"] as string);
				friendsList[i].Name = ParseStringForUnicodeTags(friend["name"] as string);
			}
		}

		Messenger<FacebookFriend[]>.BroadcastToAllListeners("OnFacebookReceivedFriends", ref friendsList);
	}

	// The data can contain unicode tags for foreign characters, these need to be parsed to display properly:
	private static string ParseStringForUnicodeTags(string text)
	{
		// Only the first '&' in the text is examined; if it does not open a "&#...;" tag the text
		// comes back unchanged. For example, "Jos&#233;" gives fullTag "&#233;" and tagKey "233",
		// parsed as decimal, while "&#xE9;" gives "E9", parsed as hex.
		int unicodeTagStart = text.IndexOf('&');

		// A '&' as the last character cannot open a tag; this check also keeps the index read
		// below in range.
		if(unicodeTagStart < 0 || unicodeTagStart >= text.Length - 1)
		{
			// No tags exist
			return text;
		}

		if(text[unicodeTagStart + 1] != '#')
		{
			// No tags exist
			return text;
		}

		// The search starts after the '&', so in "a&#65 b;" the tag runs to that later ';'.
		// Parsing "65 b" then fails and the text is returned as it is.
		int unicodeTagEnd = text.IndexOf(';', unicodeTagStart + 1);

		if(unicodeTagEnd < 0)
		{
			// This is not a unicode tag
			return text;
		}

		NumberStyles numbStyle = NumberStyles.Number;

		string fullTag = text.Substring(unicodeTagStart, unicodeTagEnd - unicodeTagStart + 1);
		// Strips the leading "&#" and trailing ';'. For "&#233;" (length 6) this is Substring(2,
		// 3), giving "233".
		string tagKey = fullTag.Substring(2, fullTag.Length - 3);

		if( tagKey.Length > 0 )
		{
			if(tagKey.ToLower()[0] == 'x')
			{
				numbStyle = NumberStyles.HexNumber;
				tagKey = tagKey.Substring(1);
			}
		}

		// An empty or non-numeric key, or one outside int range or not a code point, throws here.
		// The text then comes back with that tag and any later ones untouched.
		try
		{
			int charNumber = Int32.Parse(tagKey, numbStyle);
			// Replace swaps every copy of this tag at once. A successful pass turns a tag of at
			// least four characters into one character (two above 0xFFFF), so the text shrinks
			// each time and the recursion ends.
			text = text.Replace(fullTag, char.ConvertFromUtf32(charNumber));
		}
		catch(Exception)
		{
			// Failed to parse, no replacement
			return text;
		}

		// Continue parsing more unicode tags until no tags exist
		return ParseStringForUnicodeTags(text);
	}

	private static void OnFacebookFriendRequestFailed(string error)
	{
		SendFacebookFriendsError();
	}

	/// <summary>
	/// Failure uses the same message as success, carrying an empty array.
	/// </summary>
	private static void SendFacebookFriendsError()
	{
		FacebookFriend[] friendsRequestFailed = new FacebookFriend[0];
		Messenger<FacebookFriend[]>.BroadcastToAllListeners("OnFacebookReceivedFriends", ref friendsRequestFailed);
	}

    /// <summary>
    /// Returns an empty table when parsing yields no node or no WallPost list. Each entry's id
    /// becomes its key, so a repeated id makes Hashtable.Add throw.
    /// </summary>
    private static Hashtable LoadWallPostData(string Text)
	{
		Hashtable statuses = new Hashtable();
		
		XMLParser parser = new XMLParser();
		XMLNode node = parser.Parse( Text );
		
		if(null != node)
		{
            XMLNodeList wallposts = node.GetNodeList("xml>0>WallPosts>0>WallPost");
            if( null != wallposts )
            {
                for(int i = 0; i < wallposts.Count; ++i)
                {
                    XMLNode wallpost = (XMLNode)wallposts[i];
                    WallPost post = new WallPost();

                    post.ID = wallpost.GetValueAsInt("id>0>_text");
                    post.Title = wallpost.GetValue("title>0>_text");
                    post.Caption = wallpost.GetValue("caption>0>_text");
                    post.Link = wallpost.GetValue("link>0>_text");
                    post.Img = wallpost.GetValue("img>0>_text");

                    statuses.Add(post.ID, post);
                }
            }
		}
		
		return statuses;
	}
}
