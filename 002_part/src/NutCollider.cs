using UnityEngine;
using System.Collections;

/// <summary>
/// NutCollider - abstract class for all collidable objects - includes Nuts, Acorns and Corals.
/// Type and Value - MUST be set in inspector by the Level Creating Team
/// Type:
/// 1 = Acorn
/// 2 = Coral - Gold
/// 3 = Coral - Blue
/// 4 = Coral - Red
/// 5 = Nut - Dragon
/// 6 = Nut - Tiger
/// 7 = Nut - Blue
/// 8 = Nut - Yellow
/// Value:
/// 1 per acorn or nut
/// 10 per coral
/// </summary>
public class NutCollider : MonoBehaviour
{
	/// <summary>
	/// One upgrade tier of a pickup's value. The last tier whose option is enabled applies.
	/// </summary>
	[System.Serializable]
	public class SNutUpgrade
	{
		public GameObject _FX; // show the FX
		public int _value;
		public int _optionID = -1; // option ID to enable this update
	}
	
	public BasicEffect m_EffectPickUp;
	public int m_Type = 1;
	public int m_Value = 1;
	
	private bool magnetActive = false;
	private int _nutValue;

	public SNutUpgrade[] _nutUpgrades;
	
	/// <summary>
	/// Called when [awake].
	/// </summary>
	void Awake ()
	{
		// Base value, used until the upgrade pass one frame after enabling replaces it.
		_nutValue = m_Value;
	}

	protected virtual void OnEnable()
	{
		if (_nutUpgrades.Length > 0) {
			StartCoroutine(UpdateNutItem());
		}
	}

	IEnumerator UpdateNutItem()
	{
		yield return null;
		// update with current scheme; with no tier enabled, no tier's effect is shown
		int updateLevel = -1;
		for ( int i = 0 ; i < _nutUpgrades.Length ; i++ ) {
			// make sure upgraded are deactivated
			if ( null != _nutUpgrades[i]._FX ) {
				_nutUpgrades[i]._FX.SetActiveRecursively(false);
			}
			// check to see if these particular options are active
			if ( _nutUpgrades[i]._optionID == -1 || QuavaVoAPIUtilities.GetHasOption(_nutUpgrades[i]._optionID) ) {
				// Entries must be ordered lowest to highest, because later matches overwrite
				// earlier ones. If nothing matches, m_Value stays.
				updateLevel = i;
				// since it's a nut object, if update level has an option set it
				_nutValue = _nutUpgrades[i]._value;
			}
		}
		// activate highest version
		if (updateLevel >= 0) {
			if ( null != _nutUpgrades[updateLevel]._FX ) {
				_nutUpgrades[updateLevel]._FX.SetActiveRecursively(true);
			}
		}
	}
	
	/// <summary>
	/// Called when [trigger enter].
	/// </summary>
	/// <param name="other">The other.</param>
	public virtual void OnTriggerEnter(Collider other)
	{
		// The magnet's collider only starts the pull. Any other collider collects the pickup.
		if ( other.gameObject.layer == LayerMask.NameToLayer("Magnet"))
		{
			// Defaults to true, so every type is pulled when no listener answers.
			bool supports = true;
			Messenger<int, bool>.BroadcastToAllListeners("DoesMagnetSupportNutType", ref m_Type, ref supports);
			if (supports) {
				StartCoroutine(MagnetEffect());
			}
		}
		else 
		{
			Messenger<int, int>.BroadcastToAllListeners( "GrabbedNut", ref m_Type, ref _nutValue);
				
			if ( null != m_EffectPickUp )
			{
				BasicEffect.PlayEffect(gameObject, m_EffectPickUp);
			}

			GameObject thisObject = gameObject;
			thisObject.SetActiveRecursively(false);
			// Deactivating the object also stops the pull coroutine. The flag ends its loop in
			// case the object is reused.
			magnetActive = false;
			Messenger<GameObject>.BroadcastToAllListeners("RemoveLevelObject", ref thisObject);
		}
	}
	
	/// <summary>
	/// Magnets the effect.
	/// </summary>
	/// <returns></returns>
	private IEnumerator MagnetEffect()
	{
		magnetActive = true;
		float zeroSpeed = 0f;
		GameObject thisObject = gameObject;
		// Zero scroll and fall speed leave the pull as the only movement.
		Messenger<GameObject, float>.BroadcastToAllListeners("SetLevelObjectScrollSpeed", ref thisObject, ref zeroSpeed);
		Messenger<GameObject, float>.BroadcastToAllListeners("SetLevelObjectFallSpeed", ref thisObject, ref zeroSpeed);
		
		float lastTime = Time.time;
		float curTime = lastTime;
		float deltaTime = 0;
		
		Transform _transform = transform;
		Vector3 playerPos = Vector3.zero;
		
		while ( magnetActive )
		{
			curTime = Time.time;
			deltaTime = curTime - lastTime;
			lastTime = curTime;
			
			Messenger<Vector3>.BroadcastToAllListeners("GetPlayerPosition", ref playerPos);
			
			Vector3 diff = (playerPos - _transform.position).normalized;
			
			// A fixed 10 units per second toward the player, using measured time because each
			// step's length varies. A 0.0167s step moves about 0.17 units. When already at the
			// player, normalized gives zero, so it stops.
			_transform.position += diff * deltaTime * 10;
			
			// About 60 steps a second, independent of the frame rate.
			yield return new WaitForSeconds( 0.0167f );
		}
		
	}

}
