using UnityEngine;

//
// class AnimationEventHandler
//
// Description: Attach this script to an object to allow it to use animation event
// methods

//

[RequireComponent(typeof(Animation))]
public class AnimationEventHandler : MonoBehaviour
{
	/// <summary>
	/// Starts false, so nothing plays until the renderer first becomes visible.
	/// </summary>
	private	bool	m_IsVisible;
	
	public	void	OnBecameVisible()
	{
		m_IsVisible	= true;
	}
		
	public	void	OnBecameInvisible()
	{
		m_IsVisible	= false;
	}
	
	// Animation Event Methods
	public	void	PlayBasicEffect( UnityEngine.Object TargetObject )
	{
		if ( m_IsVisible == true )
		{
			// for legacy reasons,this method expects a game object passed in,
			// since that's how the BasicEffect expects to be called.  typically,
			// a BasicEffect gets attached to a game object.  So, look for and
			// validate the game object first, then see if it has an attached
			// BasicEffect, and then call to play it.
			GameObject	TargetGameObject	= TargetObject as GameObject;
			if ( null != TargetGameObject )
			{
				BasicEffect	Effect	= TargetGameObject.GetComponent<BasicEffect>( );
				if ( null != Effect )
				{
					BasicEffect.PlayEffect( gameObject, Effect );
				}
			}
		}
	}
}
