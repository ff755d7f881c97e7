/*
 * Tracks a timed invincibility state on this object. SetInvincible sets it, IsInvincible queries
 * it, and the countdown only runs in frames while the world is not paused. It starts paused, so
 * nothing counts down until a PauseWorld message with false arrives.
 */
using UnityEngine;

public class InvincibilityListener : MonoBehaviour 
{
	public BasicEffect _FX;
	private bool _paused = true;
	private bool _invincibilityActive 		= false;
	private float _invincibilityRemaining 	= 0.0f;
	
	
	void OnEnable () 
	{
		Messenger<bool>.AddListener(gameObject, "PauseWorld", OnPauseWorld);
		Messenger<bool, float>.AddListener(gameObject, "SetInvincible",  OnSetInvincible);
		Messenger<bool>.AddListener(gameObject, "IsInvincible",  OnIsInvincible);
	}
	
	private void OnDisable()
	{
		Messenger<bool>.RemoveListener(gameObject, "PauseWorld", OnPauseWorld);
		Messenger<bool, float>.RemoveListener(gameObject, "SetInvincible",  OnSetInvincible);
		Messenger<bool>.RemoveListener(gameObject, "IsInvincible",  OnIsInvincible);
	}
	
	private void Update() 
	{
		if (_paused || _invincibilityActive == false)
			return;
	
		_invincibilityRemaining -= Time.deltaTime;
		
		// Also ends invincibility when the remaining time lands exactly on zero.
		if (_invincibilityRemaining <= float.Epsilon)
		{
			_invincibilityActive = false;
		}
	}
	
    void OnPauseWorld (ref bool pause) 
	{
		_paused = pause;
    }
	
	void OnSetInvincible  (ref bool invincible, ref float duration) 
	{
		if(invincible && _FX != null)
			BasicEffect.PlayEffect(gameObject, _FX);
		// A false flag ends invincibility at once, whatever the duration.
		_invincibilityActive = invincible;
		_invincibilityRemaining = duration;
	}
	
	void OnIsInvincible(ref bool invincible)
	{
		invincible = _invincibilityActive;
	}
}
