using UnityEngine;

/// <summary>
/// OwlController
/// -    version 1.07
///         added ability for owl to track player while about to dash - can be turned off in inspector
/// 
/// -    version 1.05
/// -        added ability to track along a LCR path (la-ter-uhl)
/// </summary>
public class OwlController : MonoBehaviour {

	// Give these variables to the level designers for override control - these are just defaults
	public float _owlDashSpeed = 3f;
	public float _owlTimeToCharge = 2.5f;
	public float _owlTimeFromChargeToDash = 0.7f;
	public float _owlInitialY = 40;
	public float _owlTimeForDescent = 1f;
	public float _owlLateralVelocity = 6f;
	public bool _owlCanTrackWhilePreparingToCharge = true;

	// used to make owl appear at spawn position
	private Animation _animation;
	private Transform _transform;
	public BasicEffect _owlEffectOnSpawn;
	public BasicEffect _owlEffectOnHeadShake;
	public BasicEffect _owlEffectOnCharge;
	
	private float _owlTimeSinceInitialSpawn;
	private float _owlTimeUntilNextState;
	
	public int _horzAxis = 0; // owl should be moving along the x axis for both vertical and horizontal levels.
	private float _owlSpawnY;
	private bool _paused;

	// level creators must change this value to decide which axis owl should track player along (0=Horizontal, 1=Vertical)
	public int _trackAxis = 1; // so start as vertical, and if horizontal level live on desk, change to 0
	
	private Renderer _trackingRenderer;

	private enum OwlState
	{
		APPEAR,
		READY,
		DASH
	}
	private OwlState _owlState = OwlState.APPEAR; 

	// Use this for initialization	
	void Awake () {
		_animation = GetComponentInChildren<Animation>();
		_transform = transform;
		
		// spawn at -Y
		Vector3 pos = _transform.position;
		// _trackAxis must be set in the inspector before Awake. The spawn coordinate on that axis
		// is replaced by _owlInitialY.
		_owlSpawnY = pos[_trackAxis];
		pos[_trackAxis] = _owlInitialY;
		_transform.position = pos;
		
		_trackingRenderer = GetComponentInChildren<Renderer>();
	}
	
	// Use this for initialization
	void Start () 
	{
		if (null != _owlEffectOnSpawn) {
			BasicEffect.PlayEffect(gameObject, _owlEffectOnSpawn);
		}
		
		_owlTimeSinceInitialSpawn = 0;
		_owlState = OwlState.APPEAR;
		// One timer is reused: it first counts the time to charge, then the time from charge to
		// dash.
		_owlTimeUntilNextState = _owlTimeToCharge;
		_transform.parent = null; // imperative that the owl knows of 0,0,0 as its starting point to track the player, and thus the traversal of THIS object ust have no position
	}
	

	void OnEnable()
	{
		Messenger<bool>.AddListener(gameObject, "PauseWorld", new Callback<bool>(OnPauseWorld));
	}
	
	void OnDisable()
	{
		Messenger<bool>.RemoveListener(gameObject, "PauseWorld", new Callback<bool>(OnPauseWorld));
	}
	
	void OnPauseWorld(ref bool pause)
	{
		_paused = pause;
	}
	
	// Update is called once per frame
	void FixedUpdate () {	
		// While paused, neither the timers nor the tracking advance.
		if (_paused) {
			return;
		}
		
		_owlTimeSinceInitialSpawn += Time.fixedDeltaTime;
		
		if (_owlState != OwlController.OwlState.DASH)
		{
			_owlTimeUntilNextState -= Time.fixedDeltaTime;
			// Fires once the timer reaches zero. With a 0.02s fixed step, 2.5s takes 125 steps to
			// charge and 0.7s takes 35 more to dash. Overshoot is not carried over.
			if ( _owlTimeUntilNextState < float.Epsilon)
			{
				if (_owlState == OwlState.APPEAR)
				{
					OwlCharge();
				}
				else
				if (_owlState == OwlState.READY)
				{
					OwlDash();
				}
			}
		}

		// After DASH there is no tracking. Movement is left to the OwlDash listeners.
		if ((_owlState == OwlState.APPEAR) || 
			(_owlCanTrackWhilePreparingToCharge && (_owlState == OwlState.READY)))
		{
			Vector3 pos = _transform.position;
			
			Vector3 playerPos = Vector3.zero;
			Messenger<Vector3>.BroadcastToAllListeners("GetPlayerPosition", ref playerPos);
			
			
			// With t = 0.02 * 6 = 0.12, SmoothStep eases to about 0.04, so the owl closes roughly
			// 4% of the gap each step. A t of 1 or more snaps it onto the player.
			pos[_trackAxis] = Mathf.SmoothStep( pos[_trackAxis], playerPos[_trackAxis], Time.fixedDeltaTime * _owlLateralVelocity);
			
			_transform.position = pos;
		}
	}
	

	private void OwlCharge()
	{
		_owlState = OwlState.READY;
		float nextTime = _owlTimeFromChargeToDash;
		
		if ( null != _animation )
		{
			// The indexer gives null when there is no "Charge" clip, in which case no animation
			// plays.
			AnimationState chargeState = _animation["Charge"];
			if ( null != chargeState)
			{
				_animation.Play(chargeState.name);
			}
		}

		if (null != _owlEffectOnHeadShake) {
			BasicEffect.PlayEffect(gameObject, _owlEffectOnHeadShake);
		}
		
		_owlTimeUntilNextState = nextTime;
	}
	

	private void OwlDash()
	{
		_owlState = OwlState.DASH;
		
		if (null != _owlEffectOnCharge) {
			BasicEffect.PlayEffect(gameObject, _owlEffectOnCharge);
		}
		
		GameObject thisObject = gameObject;
		// Sent by ref, so listeners may read or change the dash speed.
		Messenger<GameObject, float>.BroadcastToAllListeners("OwlDash", ref thisObject, ref _owlDashSpeed);
	}
}
