/*
 * Handles the ActivateHeadStart message by asking whether the player owns the upgrade option. It
 * then makes the player invincible, boosts speed and attaches an effect, all for the chosen
 * duration.
 */
using UnityEngine;

//
//	HeadStartListener - this class receives and acts on event messages activating
//	the head start effect.
//

public class HeadStartListener : MonoBehaviour 
{
	public	BasicEffect		_effectToAttach;
	public	string			_attachPointName;
	public	float			_headStartDuration;
	public	float			_headStartSpeed;
	public	float			_upgradedHeadStartDuration;
	public	float			_upgradedHeadStartSpeed;
	public	float			_invincibilityBonusTime;
	public	int				_upgradedHeadStartOptionID	= 111;
	
	void OnEnable() 
	{
		Messenger.AddListener( gameObject, "ActivateHeadStart", OnActivateHeadStart );
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener( gameObject, "ActivateHeadStart", OnActivateHeadStart );
	}
	
	void	OnActivateHeadStart( )
	{
		bool	HasUpgrade	= false;
		
		// HasUpgrade starts false and is written through the ref by whichever listener answers
		// CanPlayerUse.
		Messenger<int,bool>.BroadcastToAllListeners( "CanPlayerUse", ref _upgradedHeadStartOptionID, ref HasUpgrade );
	
		// Activate head start
		float		headStartSpeed	= _headStartSpeed;
		float		headStartDuration = _headStartDuration;
		
		if ( HasUpgrade )
		{
			headStartSpeed		= _upgradedHeadStartSpeed;
			headStartDuration	= _upgradedHeadStartDuration;
		}
		
		// Send player to head of pack
		bool	playerInvincible	= true;
		// Invincibility outlasts the boost by the bonus; e.g. a 5 s duration and a 2 s bonus give
		// 7 s.
		float	invincibilityDuration	= headStartDuration + _invincibilityBonusTime;
		// SetInvincible and AttachEffect go to this object only, while Boost is sent to all
		// listeners.
		Messenger<bool,float>.Broadcast( gameObject, "SetInvincible", ref playerInvincible, ref invincibilityDuration );
		
		// Apply boost	
		Messenger<float,float>.BroadcastToAllListeners( "Boost", ref headStartSpeed, ref headStartDuration );
		
		// Attach effects to player
		if ( null != _effectToAttach )
		{
			// The effect is attached at sequence position 0, at the named attach point, for the
			// boost's duration.
			int		positionInSequence	= 0;
			Messenger<BasicEffect,float,int,string>.Broadcast( gameObject, "AttachEffect", ref _effectToAttach, ref headStartDuration, ref positionInSequence, ref _attachPointName );
		}
	}
}
