using UnityEngine;

//
// HelmetPowerupListener - this class listens for event messages that activate a helmet.
//
public class	HelmetPowerupListener : MonoBehaviour 
{
	public 	GameObject	_helmetPrefab;
	
	public	GameObject	_doubleHelmetPrefab;
	
	public	string		_boneAttachName;
	
	public	BasicEffect	_effectAttach;
	
	public	BasicEffect	_effectDetach;
	
	public	BasicEffect	_effectDowngrade;
	
	private	bool		_helmetActive		= false;
	
	private	bool		_doubleHelmetActive	= false;
	
	private	GameObject	_helmetInstance;
	
	public		int		_doubleHelmetOptionID		= 103;
	
	public		int		_dynamiteHelmetOptionID		= 102;
	
	public		int		_owlHelmetOptionID			= 101;
	
	void		OnEnable( )
	{
		Messenger.AddListener( gameObject, "ActivateHelmet", OnActivateHelmet );
		
		Messenger<bool>.AddListener( gameObject, "IsHelmetActive", OnIsHelmetActive );
		Messenger<bool>.AddListener( gameObject, "CheckHelmet", OnCheckHelmet );
		Messenger<bool>.AddListener( gameObject, "CheckHelmetOwl", OnCheckHelmetOwl );
		Messenger<bool>.AddListener( gameObject, "CheckHelmetDynamite", OnCheckHelmetDynamite );
	}
	
	void		OnDisable( )
	{
		Messenger.RemoveListener( gameObject, "ActivateHelmet", OnActivateHelmet );
		Messenger<bool>.RemoveListener( gameObject, "IsHelmetActive", OnIsHelmetActive );
		Messenger<bool>.RemoveListener( gameObject, "CheckHelmet", OnCheckHelmet );
		Messenger<bool>.RemoveListener( gameObject, "CheckHelmetOwl", OnCheckHelmetOwl );
		Messenger<bool>.RemoveListener( gameObject, "CheckHelmetDynamite", OnCheckHelmetDynamite );
	}
	
	void	OnActivateHelmet( )
	{
		// A second activation is ignored while a helmet is on. Ownership of the double helmet is
		// checked again on each activation.
		if ( _helmetActive ) return;
		
		_doubleHelmetActive	= false;
		
		Messenger<int,bool>.BroadcastToAllListeners(
			"CanPlayerUse",
			ref _doubleHelmetOptionID,
			ref _doubleHelmetActive );
		
		CreateAndAttachHelmetPrefab( );
	
		if ( null != _effectAttach )
		{
			BasicEffect.PlayEffect( _helmetInstance, _effectAttach );
		}
		
		_helmetActive	= true;
	}
	
	void	CreateAndAttachHelmetPrefab( )
	{
		// Instantiate an oobject to represent the player's helmet
		_helmetInstance	= Instantiate( _doubleHelmetActive && null != _doubleHelmetPrefab ? _doubleHelmetPrefab : _helmetPrefab ) as GameObject;

		// Locate the correct attachment point (if any specified)
		Transform	boneAttachTransform	= transform;
		if ( null != _boneAttachName && _boneAttachName.Length > 0 )
		{
			Transform	bone	= GameObjectHelpers.FindChildRecursive( transform, _boneAttachName );
			if ( null != bone )
			{
				boneAttachTransform	= bone;
			}
		}
		
		_helmetInstance.transform.parent		= boneAttachTransform;

		// prefab might not be centered on where we want to attach it - account for
		// the prefab's transform, and override it so the end result is the instance 
		// is where we want it
		Transform	helmetTransform			= ( _doubleHelmetActive && null != _doubleHelmetPrefab ? _doubleHelmetPrefab : _helmetPrefab ).transform;
		_helmetInstance.transform.localPosition	= helmetTransform.localPosition;
		_helmetInstance.transform.localRotation	= helmetTransform.localRotation;
		_helmetInstance.transform.localScale	= helmetTransform.localScale;
	}
	
	void	OnIsHelmetActive( ref bool HelmetActive )
	{
		HelmetActive = _helmetActive;
	}
	
	/// <summary>
	/// Reports the state before removing anything, so the caller learns whether a helmet absorbed
	/// the hit.
	/// </summary>
	void	OnCheckHelmet( ref bool HelmetActive )
	{
		// remove helmet whilst returning current helmet state
		
		HelmetActive	= _helmetActive;
		
		if ( _helmetActive )
		{
			DeactivateHelmet( );
		}
	}
		
	void	OnCheckHelmetOwl( ref bool HelmetActive )
	{
		CheckHelmetWithOption( _owlHelmetOptionID, ref HelmetActive );
	}

	void	OnCheckHelmetDynamite( ref bool HelmetActive )
	{
		CheckHelmetWithOption( _dynamiteHelmetOptionID, ref HelmetActive );
	}
	
	/// <summary>
	/// The helmet is only checked and consumed when the player owns the given option. Otherwise
	/// this reports false and leaves the helmet on.
	/// </summary>
	private	void	CheckHelmetWithOption( int optionID, ref bool HelmetActive )
	{
		bool	CanUseOption			= false;
		Messenger<int,bool>.BroadcastToAllListeners( "CanPlayerUse", ref optionID, ref CanUseOption );
			
		if ( CanUseOption )
		{
			OnCheckHelmet( ref HelmetActive );
		}
		else
		{
			HelmetActive		= false;
		}
	}
	
	void	DeactivateHelmet( )
	{
		// if DOUBLE helmet active, downgrade to single
		if ( _doubleHelmetActive )
		{
			_doubleHelmetActive	= false;

			if ( null != _helmetInstance )
			{
				if ( null != _effectDowngrade )
				{
					// The effect plays on the parent because the instance may be destroyed just
					// after.
					BasicEffect.PlayEffect( _helmetInstance.transform.parent.gameObject, _effectDowngrade );
				}
				
				// if we have a double helmet, then just swap out the prefabs, rather than
				// removing completely
				if ( null != _doubleHelmetPrefab )
				{
					// This must follow clearing _doubleHelmetActive, so that the recreated
					// instance is the single helmet. Without a double prefab, only the flag drops.
					Destroy( _helmetInstance );
					
					CreateAndAttachHelmetPrefab( );
				}
			}
		}
		// Otherwise get rid of it altogether
		else
		{
			_helmetActive		= false;
			
			if ( null != _helmetInstance )
			{
				// play the detachment effect if one exists
				if ( null != _effectDetach )
				{
					BasicEffect.PlayEffect( _helmetInstance.transform.parent.gameObject, _effectDetach );
				}
				
				Destroy( _helmetInstance );
				_helmetInstance	= null;
			}
		}
	}
}
