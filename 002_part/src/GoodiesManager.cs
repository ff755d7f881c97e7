/*
 * Fetches the player option list from a server, caches it in static fields and answers option
 * queries from other objects through Messenger listeners. Enabling the object locks its child
 * controls, shows the current tab, activates an audio mix and starts the GetGameData coroutine.
 * That coroutine retries the request, falls back to data saved in PlayerPrefs, reports failure
 * through a message box and broadcasts OptionsLoaded. It then dismisses the waiting panel and
 * unlocks the controls. Disabling removes the listeners and the audio mix.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

//
// Class:	GoodiesManager
//
// Description:	Overall manager for goodies - controls the retrieval of player
//				options from the server and distributes them.
//
public class  GoodiesManager : MonoBehaviour 
{	
	public	UIButton	m_BackButton	= null;
	
	public	UIPanelManager	m_TabPanel	= null;
	
	public	AudioMix		m_AudioMix	= null;
	
	public	string			m_URL		= "http://store.example/GoingNutsServer/UserGetOptions";
	
	public	string 			m_RefundURL				= "http://store.example/GoingNutsServer/GetRefund?";

	public	string			m_ErrorNetworkTitle		= "Connection Problems";
	public	string			m_ErrorNetworkBody		= "We can't contact the store - please try again later!";
	
	public	string			m_WaitingPanelName		= "Panel-Loading";
	
	/// <summary>
	/// Static, so a parsed option list outlives this instance; null until a fetch or the saved-data
	/// fallback succeeds.
	/// </summary>
	private static Dictionary<int,PlayerOptionParser.Option>	m_Options	= null;
	
	public	float			m_UpdateStoreTime		= 3600f;
	private	float			m_WebTimeout			= 30f;
	private	int				m_WebTries				= 3;
	
	private	static	float	m_LastTimeWeUpdated		= 0f;
	private	bool			m_Fetch					= false;
	
	private	bool			m_Error					= false;
	/// <summary>
	/// Per instance, so a newly created manager always fetches once even when static options are
	/// cached.
	/// </summary>
	private	bool			m_StoreActive			= false;
	
	private UIPanel			m_WaitingPanel			= null;
	
	void	OnEnable( )
	{
		Messenger<int,PlayerOptionParser.Option>.AddListener( gameObject, "GetOption", OnGetOption );
		Messenger<Dictionary<int,PlayerOptionParser.Option>>.AddListener( gameObject, "GetAllOptions", OnGetAllOptions );
		Messenger<bool>.AddListener( gameObject, "ToggleGoodiesLoading", OnToggleLoading );
		Messenger<bool>.AddListener( gameObject, "IsStoreActive", OnIsStoreActive );
	
		BringUpPanel( );
	}
	
	private	void	BringUpPanel( )
	{
		if ( !gameObject.active ) return;
	
		// Child controls stay locked until GetGameData finishes and re-enables them.
		EnableControls( transform, false );
		
		if ( null != m_TabPanel && null != m_TabPanel.CurrentPanel )
		{
			m_TabPanel.CurrentPanel.BringIn( );
		}
						
		if ( null == m_WaitingPanel )
		{
			GameObject	panelObj	= GameObject.Find( m_WaitingPanelName );
			if ( null != panelObj )
			{
				m_WaitingPanel	= panelObj.GetComponent<UIPanel>( );	
			}
		}
		
		if ( null != m_AudioMix )
		{
			AudioMix	mix	= m_AudioMix;
			Messenger<AudioMix>.Broadcast( AudioMixer.GetAudioMixerGameObject(), "ActivateAudioMix", ref mix );
		}
		
		StartCoroutine( GetGameData( ) );
	}
	
	void	OnDisable( )
	{
		if ( null != m_AudioMix && AudioMixer.Exists( ) )
		{
			AudioMix	mix = m_AudioMix;
			bool		reset = true;
			Messenger<AudioMix,bool>.Broadcast( AudioMixer.GetAudioMixerGameObject(), "DeactivateAudioMix", ref mix, ref reset );
		}
		
		// Disabling stops a running fetch, so the next enable fetches again.
		m_Fetch	= false;
		
		Messenger<int,PlayerOptionParser.Option>.RemoveListener( gameObject, "GetOption", OnGetOption );
		Messenger<Dictionary<int,PlayerOptionParser.Option>>.RemoveListener( gameObject, "GetAllOptions", OnGetAllOptions );
		Messenger<bool>.RemoveListener( gameObject, "ToggleGoodiesLoading", OnToggleLoading );
		Messenger<bool>.RemoveListener( gameObject, "IsStoreActive", OnIsStoreActive );
	}
	
	void	OnIsStoreActive( ref bool Active )
	{
		Active	= m_StoreActive;
	}
	
	void	OnGetOption( ref int OptionID, ref PlayerOptionParser.Option Option )
	{
		if ( null != m_Options )
		{
			// TryGetValue writes the default value into Option when the ID is missing; with no
			// options at all, Option keeps whatever the caller passed in.
			m_Options.TryGetValue( OptionID, out Option );
		}
	}
	
	void	OnGetAllOptions( ref Dictionary<int,PlayerOptionParser.Option> dictOptions )
	{
		// Hands out the shared static dictionary itself, which may be null.
		dictOptions	= m_Options;
	}
	
	public IEnumerator	GetGameData( )
	{
		
		// A second call while a fetch is running does nothing.
		if ( !m_Fetch )
		{
			m_Fetch	= true;

			// Refetches when the store is inactive, options are missing or the cache is stale;
			// e.g. last update at 100 s and now 3800 s gives 3700 > 3600, so it refetches.
			if ( 
				!m_StoreActive ||
				null == m_Options ||
				Time.realtimeSinceStartup - m_LastTimeWeUpdated > m_UpdateStoreTime )
			{
				string	error	= string.Empty;

				bool	InternetReachable = Application.internetReachability != NetworkReachability.NotReachable;
				if ( InternetReachable )
				{
					if ( null == m_WaitingPanel )
					{
						GameObject	panelObj = GameObject.Find( m_WaitingPanelName );
						if ( null != panelObj )
						{
							m_WaitingPanel	= panelObj.GetComponent<UIPanel>( );
						}
					}
					
					WWW	Request	= null;
					
					Request = new WWW( m_URL );
					
					int	tries = 0;
					// Each try polls every 0.5 s for up to m_WebTimeout; with 3 tries of 30 s the
					// wait can reach about 90 s.
					while ( tries < m_WebTries )
					{
						float	TimeStart	= Time.realtimeSinceStartup;
						
						bool	Fail	= false;
						while (!Request.isDone)
						{
	
							Fail = Time.realtimeSinceStartup - TimeStart > m_WebTimeout;
							if ( ! Fail )
							{
								yield return new WaitForSeconds(0.5f);
							}
							else break;
						}
						
						if ( Request.error == null && !Fail ) 
							break;
						
						// A failed or timed-out request is abandoned and a fresh one is started when
						// another try follows.
						if ( tries + 1 < m_WebTries ) Request = new WWW( m_URL );
						tries++;
					}
					
					if ( Request.error == null )
					{
						try
						{
							m_Options = PlayerOptionParser.ParseOptions( Request.text, true );
							if ( null == m_Options || m_Options.Count == 0 )
							{
								error = error + "Failed parsing options:" + Request.text;
							}
							else
							{
								// Only a response that parses to a non-empty list is saved as the
								// offline fallback and marks the store active.
								Utilities.Save<string>( "StoreData", Request.text );
								m_StoreActive	= true;
								m_LastTimeWeUpdated	= Time.realtimeSinceStartup;
							}
						}
						catch ( Exception e )
						{
							error	+= e.Message;
						}
					}
					else
					{
						error	+= Request.error;
					}
				}
				else
				{
					error	= "Network disabled.";			
				}
				
				// On any failure the live state is cleared and the saved copy is tried. error ends
				// empty only if that copy parses to a non-empty list, while m_StoreActive stays
				// false so the next enable fetches again.
				if ( error.Length > 0 )
				{
					Debug.LogWarning( "Store retrieval failed:" + error );
					
					m_Options		= null;
					m_Error			= true;
					m_StoreActive	= false;
					
					error			= LoadSavedStoreData( );
				}
				
				bool	CurrentError = error.Length > 0;
				
				// The message box and the return to the first tab only happen while the object is
				// still active.
				if ( gameObject.active )
				{
					if ( CurrentError )
					{
						MonoBehaviour	thisScript	= this;
						string			acceptFunc	= string.Empty;
						string			cancelFunc	= string.Empty;
						
						string			boxName		= "Not-Connected";
						Messenger<string,MonoBehaviour,string,string>.BroadcastToAllListeners( 
							"MessageBox", ref boxName, ref thisScript, ref acceptFunc, ref cancelFunc );

					}
					else
					{
						// After an earlier failure, a successful load brings the tab panel back to
						// index 0.
						if ( m_Error && null != m_TabPanel )
						{
							m_TabPanel.BringIn( 0 );
						}
						
						m_Error	= false;
					}
				} 
				Messenger.BroadcastToAllListeners( "OptionsLoaded" );
			}
			
			m_Fetch	= false;
			
			if ( null != m_WaitingPanel )
			{
				m_WaitingPanel.Dismiss( );
			}
		
			EnableControls( transform, true );
		}
	}
	
	private	string	LoadSavedStoreData( )
	{
		// Returns an empty string on success, otherwise the collected error text; m_Options is
		// left as parsed, possibly null.
		string	error	= string.Empty;

		if ( PlayerPrefs.HasKey( "StoreData" ) )
		{
			string	text	= Utilities.Load<string>( "StoreData" );
			if ( text.Length > 0 )
			{
				try
				{
					m_Options		= PlayerOptionParser.ParseOptions( text, true );
				}
				catch ( Exception e )
				{
					error	= e.Message;
					m_Options		= null;
				}
			}
			
			if ( null == m_Options || m_Options.Count == 0 )
			{
				// Also reached after a parse exception, so both messages end up appended.
				error = error + "Failed to parse stored options.";
			}

		}
		else
		{
			error	= "No saved store data.";
		}
		
		return( error );
	}
	
	private	void	ParseNutRefunds( string XMLText )
	{
		// Sums the coins value of every refund node and broadcasts the total once; e.g. refunds of
		// 5 and 10 send AddNuts with 15, and a total of 0 sends nothing.
		int		NutsToRefund	= 0;
	
		XMLParser	parser	= new XMLParser( );
		XMLNode 	node	= parser.Parse( XMLText );
		if ( null != node ) 
		{	
			XMLNodeList	children	= node.GetNodeList( "ArrayOfRefund>0>refund" );
			if ( null != children )
			{
				for ( int i = 0; i < children.Count; ++i )
				{
					XMLNode	child	= (XMLNode)children[i];
					
					NutsToRefund += System.Convert.ToInt32( child.GetValue( "coins>0>_text" ) );
				}
			}
		}	
		
		if ( NutsToRefund != 0 )
		{
			Messenger<int>.BroadcastToAllListeners( "AddNuts", ref NutsToRefund );
		}
	}
	
	/// <summary>
	/// Walks every descendant of root, not root itself, setting controlIsEnabled on UI controls and
	/// enabled on GoodiesItem components.
	/// </summary>
	private	void	EnableControls( Transform root, bool Enabled )
	{
		if ( null != m_BackButton )
		{
			// The back button is set enabled on every call, whatever Enabled is.
			m_BackButton.controlIsEnabled	= true;
		}
	
		foreach ( Transform t in root )
		{
			Component[]	components	= t.GetComponents<Component>( );
			foreach( Component c in components )
			{
				if ( c is IUIObject )
				{
					((IUIObject)c).controlIsEnabled	= Enabled;
				}
				else if ( c is GoodiesItem )
				{
					((GoodiesItem)c).enabled	= Enabled;
				}
			}
			
			if ( t.GetChildCount( ) > 0 )
			{
				EnableControls( t, Enabled );
			}
		}
	}
	
	void	OnToggleLoading( ref bool Enabled )
	{
		// Looks the waiting panel up lazily and ignores the request if it can't be found.
		if ( null == m_WaitingPanel )
		{
			GameObject	panelObj = GameObject.Find( m_WaitingPanelName );
			if ( null == panelObj ) return;
			
			m_WaitingPanel	= panelObj.GetComponent<UIPanel>( );
			if ( null == m_WaitingPanel ) return;
		}
		
		if ( Enabled )
		{
			m_WaitingPanel.BringIn( );
		}
		else
		{
			m_WaitingPanel.Dismiss( );	
		}
	}
}
