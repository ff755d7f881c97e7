/*
 * Moves a player object every physics step from touch, mouse, keyboard or accelerometer input,
 * rolls it to match its sideways speed, and turns a flame jet on or off. Awake caches components,
 * places the object at a spawn point and sets up animation layers. Start creates the flame jet,
 * and OnEnable registers the message handlers that OnDisable removes. Nothing steers until _paused
 * and _intro are both cleared: a GoodiesReady message plays the start-run animation, then timed
 * calls broadcast an unpause and end the intro. A MoveToStart message slides the object back to
 * its start position over a given time, and this works even while paused.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
	{
		[System.Serializable]
		public enum Direction
		{
			X,
			Y,
			Z,
			INV_X,
			INV_Y,
			INV_Z,
			NONE
		}

		/// <summary>
		/// These speeds are the velocity magnitudes reached at full axis input of ±1.
		/// _sidewaysSpeed also divides velocity.x to normalise banking.
		/// </summary>
		public float _sidewaysSpeed = 25;
		public float _upDownSpeed = 25;
		public float _forwardSpeed = 20;
		/// <summary>
		/// Roll in degrees at full sideways speed, applied opposite in sign to velocity.x.
		/// </summary>
		public float _maxBankAngle = 20;

		/// <summary>
		/// Each rate is multiplied by deltaTime to form the SmoothStep factor, so 16 at a 0.02 step
		/// gives 0.32.
		/// </summary>
		public float _acceleration = 16.0f;
		public float _deceleration = 10.0f;

		/// <summary>
		/// Banking rewrites only the z angle and keeps x and y from these starting angles.
		/// </summary>
		private Vector3 _initialRotation = Vector3.zero;

		/// <summary>
		/// The x bound is ±width. ClampMovement only stops motion that goes further out once the
		/// object is already past a bound.
		/// </summary>
		public float _movementWidth = 30.0f;

		public float _movementDistMin = -2.0f;
		public float _movementDistMax = 100.0f;

		public float _movementHeightMin = 0.0f;
		public float _movementHeightMax = 100.0f;

		/// <summary>
		/// Axis units per second that ApplyAxisSmoothing moves toward its target, so 3 takes about
		/// a third of a second to go from 0 to 1.
		/// </summary>
		public float _horizontalInputSmoothing = 3.0f;
		public float _verticalInputSmoothing = 3.0f;

		public bool _touchModeEnabled = true;
		/// <summary>
		/// The fraction of half the screen that a touch must be from its reference point to give a
		/// full ±1 axis. With 0.35 on a 1000 pixel wide screen this is 175 pixels.
		/// </summary>
		public float _touchModeScreenDampenDelta = 0.35f;
		public bool _accelerometerModeEnabled = true;
		/// <summary>
		/// How far the tilt reading must move from its value at the last touch before tilt steers
		/// again.
		/// </summary>
		public float _touchBackToAccelTiltDelta = 0.2f;

		private float _mouseScreenDampenDelta = 0.5f;
		
		/// <summary>
		/// Delay from GoodiesReady until the world is unpaused. It is also the intro length when
		/// there is no start-run animation.
		/// </summary>
		public float _introBeginScrollTime = 0.8f;

		/// <summary>
		/// True steers both axes relative to the player's screen position. False steers only
		/// horizontally, and tilt can steer.
		/// </summary>
		public bool _freeRangeControl = true;
		public Direction _horizontalControls = Direction.X;
		public Direction _verticalControls = Direction.Z;

		public bool _autoAttack = false;

		/// <summary>
		/// In full-range touch mode, the point where the first touch landed becomes the joystick
		/// centre instead of the player's screen position.
		/// </summary>
		public bool _VirtualJoystickCenter = false;
		
		public bool _JetPackMode = false;

		public FlameJet _FlameJetPrefab = null;
		/// <summary>
		/// Name of a child searched for recursively in Start. When it is empty or not found, the
		/// object's own transform is used.
		/// </summary>
		public string _FlameEmitPoint = null;

		/// <summary>
		/// Base move in jetpack mode. Its z is replaced by a pull back toward the start z, and its
		/// x drives thrust.
		/// </summary>
		public Vector3 _JetPackDirection = Vector3.down;
		public float _JetPackThurstScaler = 1.0f;
		public float _JetPackReturnScaler = 0.5f;
		/// <summary>
		/// x limits in jetpack mode: thrust continues until x reaches _JetPackThrustMax, and return
		/// while controlling continues until x falls to _JetPackReturnMax.
		/// </summary>
		public float _JetPackReturnMax = -6.5f;
		public float _JetPackThrustMax = 7.0f;

		/// <summary>
		/// Both flags start set, so FixedUpdate ignores input until an unpause arrives and
		/// IntroComplete has run.
		/// </summary>
		private bool _paused = true;
		private bool _intro = true;

		public string _UiPanelManagerName = "Panel-Manager";
		public string _UiGameUiPanelName = "Game-UI-Panel";

		public Vector3 _FlameJetVelocity = new Vector3( 0.0f, -7.5f, 15.0f );
		FlameJet _FlameJetInstance;
		Transform _transform;
		CharacterController _character;
		Collider _collider;
		Rigidbody _rigidbody;
		/// <summary>
		/// Persists across steps and is eased toward each target, never set directly from input.
		/// </summary>
		Vector3 _velocity;
		Animation _animation;
		/// <summary>
		/// Last roll applied. It is still 0 when Awake applies it.
		/// </summary>
		float _curRotation;
		/// <summary>
		/// Target of MoveToStart and the reference z for jetpack mode. It stays the zero vector
		/// when no spawn object is found.
		/// </summary>
		Vector3 _initialPosition;

		/// <summary>
		/// Smoothed tilt, kept within ±0.3 by the clamp before smoothing.
		/// </summary>
		float _iPhoneTiltSmoothed;

		/// <summary>
		/// Target axis for this step in the range -1..1, written by the input handlers. The
		/// smoothed fields follow it.
		/// </summary>
		private float HorzAxis;

		private float SmoothedHorzAxis;

		/// <summary>
		/// Negated accelerometer y for the current step. RawHorzAxisAtLastTouch keeps the value
		/// from the last step in which a touch steered.
		/// </summary>
		private float RawHorzAxis;

		private float RawHorzAxisAtLastTouch;

		private float VertAxis;

		private float SmoothedVertAxis;

		/// <summary>
		/// Set while touch steers. After release it stays set until tilt moves past
		/// _touchBackToAccelTiltDelta, so the tilt held at the moment of release does not steer by
		/// itself.
		/// </summary>
		bool _touchSuppressingAccel = false;

		/// <summary>
		/// Cleared at the start of each unpaused step and set by whichever input steered. DoAttack
		/// reads it.
		/// </summary>
		bool _inputHeld;

		/// <summary>
		/// Target and start of a timed move. The start is captured from the rigidbody on the first
		/// step of the move.
		/// </summary>
		Vector3 _destination = Vector3.zero;

		Vector3 _destinationStart = Vector3.zero;

		/// <summary>
		/// Absolute deadline of a timed move, where 0 means none is pending. A _timeToDestStart of
		/// 0 means the start has not been captured yet.
		/// </summary>
		float _timeToDest = 0.0f;
		float _timeToDestStart = 0.0f;

		/// <summary>
		/// True while a touch is held, so the joystick centre is captured only on the touch's first
		/// step.
		/// </summary>
		private bool _VirtualJoystickJustPressed = false;
		private Vector2 _VirtualJoystickCenterPosition = Vector2.zero;
		
		AnimationState _animIdle;
		AnimationState _animBankLeft;
		AnimationState _animBankRight;
		/// <summary>
		/// Three chomp states. An entry is null when its clip is missing.
		/// </summary>
		AnimationState[] _animChomp;
		AnimationState _animLvlStartRun;

		void Awake() 
		{
			_transform = GetComponent<Transform>();
			_character = GetComponent<CharacterController>();
			_collider = GetComponent<Collider>();
			// May be null, and FixedUpdate then falls back to the character controller or the
			// collider.
			_rigidbody = rigidbody;
			_animation = GetComponentInChildren<Animation>();
					
			// Prefers "PlayerSpawn" and falls back to "PlayerSelector". With neither present, the
			// position is left as it is.
			GameObject SpawnPoint = GameObject.Find( "PlayerSpawn" );
			
			if( null == SpawnPoint )
			{
				SpawnPoint = GameObject.Find( "PlayerSelector" );
			}
			
			if( null != SpawnPoint )
			{
				_initialPosition = SpawnPoint.transform.position;
				_transform.position = _initialPosition;
			}
			
			_initialRotation = _transform.localRotation.eulerAngles;
			// Rewrites the rotation with z taken from _curRotation, which is still 0 here, so any
			// starting roll is cleared.
			_transform.localRotation = Quaternion.Euler ( _initialRotation.x, _initialRotation.y, _curRotation );

			if( null != _animation )
			{
				_animIdle = _animation[ "idle" ];
				if( null != _animIdle )
				{
					// Idle sits on layer 0 with additive banking on layer 1 and additive chomps on
					// layer 2, so those poses add on top of the base motion.
					_animation[ "idle" ].layer = 0;
				}

				_animLvlStartRun = _animation[ "Lvl Start Run" ];
				
				_animBankLeft = _animation[ "Bank Left" ];
				if( null != _animBankLeft )
				{
					// With speed 0 the banking states never advance by themselves.
					// ApplyBankingAnimations scrubs them by setting normalizedTime.
					_animBankLeft.layer = 1;
					_animBankLeft.blendMode = AnimationBlendMode.Additive;
					_animBankLeft.wrapMode = WrapMode.Clamp;
					_animBankLeft.enabled = false;
					_animBankLeft.weight = 1.0f;
					_animBankLeft.speed = 0.0f;
				}
				
				_animBankRight = _animation[ "Bank Right" ];
				if( null != _animBankRight )
				{
					_animBankRight.layer = 1;
					_animBankRight.blendMode = AnimationBlendMode.Additive;
					_animBankRight.wrapMode = WrapMode.Clamp;
					_animBankRight.enabled = false;
					_animBankRight.weight = 1.0f;
					_animBankRight.speed = 0.0f;
				}
				
				// The indexer gives null for a missing clip, and the loop skips those entries.
				_animChomp = new AnimationState[ 3 ] { _animation[ "Chomp 1" ], _animation[ "Chomp 2" ], _animation[ "Chomp 3" ] };
				for( int i = 0; i < _animChomp.Length; ++i )
				{
					if( null != _animChomp[ i ] )
					{
						_animChomp[ i ].layer = 2;
						_animChomp[ i ].blendMode = AnimationBlendMode.Additive;
						_animChomp[ i ].weight = 1.0f;
					}
				}

			}
		}
		
		// Use this for initialization
		void Start () 
		{
			if(_FlameJetPrefab != null)
			{
				// Instantiating a GameObject returns a GameObject, so the cast succeeds.
				GameObject flameJetGO = UnityEngine.Object.Instantiate(_FlameJetPrefab.gameObject) as GameObject;
				_FlameJetInstance = flameJetGO.GetComponent<FlameJet>();
				
				Transform emitPointTransform = null;
				if(_FlameEmitPoint.Length > 0)
				{
					emitPointTransform = GameObjectHelpers.FindChildRecursive(_transform, _FlameEmitPoint);
				}
				
				if(emitPointTransform == null)
				{
					emitPointTransform = _transform;
				}
				_FlameJetInstance.transform.position = emitPointTransform.position;
				// Moved first and then parented, so the jet sits at the emit point and follows it
				// from then on.
				_FlameJetInstance.transform.parent = emitPointTransform;
				
				_FlameJetInstance.SetVelocity(_FlameJetVelocity);
			}			
		}

		void OnEnable() 
		{
			// Holds the start-run animation on its first frame with speed 0 until GoodiesReady
			// sets its speed to 1.
			if( null != _animLvlStartRun )
			{
				_animLvlStartRun.time = 0.0f;
				_animLvlStartRun.speed = 0.0f;
				_animLvlStartRun.enabled = true;
				_animation.Play( _animLvlStartRun.name );
			}
			
			// OnDisable must remove exactly this set of names and handlers, so the two lists have
			// to change together.
			Messenger<Vector3>.AddListener(gameObject,"GetPlayerPosition",OnGetPlayerPosition);
			Messenger<float>.AddListener(gameObject,"GetBankingNormalized",OnGetBankingNormalized);
			Messenger<bool>.AddListener(gameObject,"PauseWorld",OnPauseWorld);
			Messenger<int,int>.AddListener( gameObject, "GrabbedNut", OnGrabbedNut );
			Messenger.AddListener( gameObject, "GoodiesReady", OnGoodiesReady );
			Messenger<float>.AddListener( gameObject, "MoveToStart", OnMoveToStart );
		}
		
		void OnDisable()
		{
			Messenger<Vector3>.RemoveListener(gameObject,"GetPlayerPosition",OnGetPlayerPosition);
			Messenger<float>.RemoveListener(gameObject,"GetBankingNormalized",OnGetBankingNormalized);
			Messenger<bool>.RemoveListener(gameObject,"PauseWorld",OnPauseWorld);
			Messenger<int,int>.RemoveListener( gameObject, "GrabbedNut", OnGrabbedNut );
			Messenger.RemoveListener( gameObject, "GoodiesReady", OnGoodiesReady );
			Messenger<float>.RemoveListener( gameObject, "MoveToStart", OnMoveToStart );
		}
		
		/// <summary>
		/// A new call during a move replaces the deadline and target but keeps the start captured
		/// earlier, because _timeToDestStart is only reset when a move finishes.
		/// </summary>
		void OnMoveToStart( ref float howLong )
		{
			_timeToDest = Time.time + howLong;
			_destination = _initialPosition;
		}
		
		void OnGetPlayerPosition( ref Vector3 pos )
		{
			pos = _transform.position;
		}
		
		/// <summary>
		/// The inactive side is held at 0 by ApplyBankingAnimations, so Max picks the active side.
		/// velocity.x of -12.5 with a speed of 25 gives 0.5, and a missing state gives 0.
		/// </summary>
		void OnGetBankingNormalized( ref float BankingValueNormalized )
		{
			BankingValueNormalized = ( null != _animBankLeft && null != _animBankRight ) ? Mathf.Max( _animBankLeft.normalizedTime, _animBankRight.normalizedTime ) : 0.0f;
		}
		
		/// <summary>
		/// Animations are touched only after the intro, so the unpause broadcast that arrives
		/// during the intro leaves the start-run animation playing.
		/// </summary>
		void OnPauseWorld( ref bool pauseWorld )
		{
			_paused = pauseWorld;
			if( null != _animation && !_intro )
			{
				if( _paused )
				{
					_animation.Stop();
				}
				else
				{
					_animation.Play( "idle" );
				}
			}
		}
		
		/// <summary>
		/// type and val are ignored. Random.Range with int arguments excludes its upper bound, so
		/// the index is 0, 1 or 2.
		/// </summary>
		void OnGrabbedNut( ref int type, ref int val )
		{
			if( null == _animation )
			{
				return;
			}
			
			if( null == _animChomp )
			{
				return;
			}
			
			if( 0 == _animChomp.Length )
			{
				return;
			}
			
			int chompIndex = Random.Range( 0, _animChomp.Length );
			
			if( null != _animChomp[ chompIndex ] )
			{
				_animation.Play( _animChomp[ chompIndex ].name );
			}
		}
		
		/// <summary>
		/// With a scroll time of 0.8 and a 3 second clip, the world unpauses at 0.8 and the intro
		/// ends at 3. Without the clip both happen at 0.8. Invoke looks up the methods by name, so
		/// renaming them breaks the calls.
		/// </summary>
		void OnGoodiesReady()
		{
			float introBaseTime = _introBeginScrollTime;
			
			if( null != _animLvlStartRun )
			{
				_animLvlStartRun.speed = 1.0f;
				// Rewind restarts the clip that has been held at frame 0.
				_animation.Rewind();
				_animation.Play( _animLvlStartRun.name );
				introBaseTime = _animLvlStartRun.clip.length;
			}
			
			Invoke( "IntroBeginScroll", _introBeginScrollTime );
			Invoke( "IntroComplete", introBaseTime );
		}
		
		/// <summary>
		/// Reaches this object's OnPauseWorld as well, which clears _paused. Input still waits for
		/// IntroComplete to clear _intro.
		/// </summary>
		void IntroBeginScroll()
		{
			bool pauseWorld = false;
			Messenger<bool>.BroadcastToAllListeners("PauseWorld", ref pauseWorld );
		}
		
		/// <summary>
		/// Ends the intro: it clears _intro so FixedUpdate steers, stops the start-run animation in
		/// favour of idle, and swaps the UI to the game panel.
		/// </summary>
		void IntroComplete()
		{
			_intro = false;
		
			if( null != _animation )
			{
				_animation.Stop();
				
				if( null != _animLvlStartRun )
				{
					_animLvlStartRun.enabled = false;
				}
				
				if( null != _animIdle )
				{
					_animation.Play( _animIdle.name );
				}
			}
			
			if( _UiPanelManagerName != null && _UiGameUiPanelName != null )
			{
				GameObject uiPanelManagerGameObject = GameObject.Find( _UiPanelManagerName );
				if( null != uiPanelManagerGameObject )
				{
					UIPanelManager uiPanelManager = uiPanelManagerGameObject.GetComponent<UIPanelManager>();
					if( null != uiPanelManager )
					{
						uiPanelManager.DismissImmediate();
						uiPanelManager.BringIn( _UiGameUiPanelName, UIPanelManager.MENU_DIRECTION.Forwards );
					}
				}
			}
		}
		
		/// <summary>
		/// The timed move runs before the pause check, so MoveToStart works while paused or during
		/// the intro.
		/// </summary>
		void FixedUpdate()
		{
			
			if( 0.0f != _timeToDest )
			{
				if( 0.0f == _timeToDestStart )
				{
					_destinationStart = _rigidbody.position;
					_timeToDestStart = Time.time;
				}
				
				Vector3 deltaPos = _destination - _destinationStart;
				// Fraction of the timed move done so far, clamped to 0..1. Example: howLong 2 sent
				// at time 10 and first seen here at 10 gives perc 0.5 at time 11 and 1 from time
				// 12 on. A move first seen at or after its deadline is done at once.
				float perc = Time.time >= _timeToDest ? 1.0f : 1.0f - ( ( _timeToDest - Time.time ) / ( _timeToDest - _timeToDestStart ) );
				perc = Mathf.Clamp01(perc);
				
				_rigidbody.MovePosition( _destinationStart + deltaPos * perc );
				// Zeroing velocity stops physics from adding motion on top of the scripted path.
				_rigidbody.velocity = Vector3.zero;
				
				if( perc >= 1.0f )
				{
					// Clearing both values lets the next MoveToStart capture a fresh start.
					_timeToDest = 0.0f;
					_timeToDestStart = 0.0f;
				}
			}
			
			if( _paused || _intro )
			{
				return;
			}
						
			// Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
			float deltaTime = Time.deltaTime;
			
			_inputHeld = false;
			
			Vector3 move = Vector3.zero;
			
			if( _JetPackMode == false )
			{
				bool useInputSmoothing;
				if( _freeRangeControl == true )
				{
					HandleFullRangeMovementScheme( out useInputSmoothing );
				}
				else
				{
					HandleLimitedMovementScheme( deltaTime, out useInputSmoothing );
				}
				
				// Handlers switch smoothing off for touch, mouse and tilt. Keyboard input and
				// touches at full ±1 still ramp.
				if( useInputSmoothing == true )
				{
					ApplyAxisSmoothing( deltaTime, ref SmoothedHorzAxis, HorzAxis, _horizontalInputSmoothing );
					ApplyAxisSmoothing( deltaTime, ref SmoothedVertAxis, VertAxis, _verticalInputSmoothing );
				}
				else
				{
					SmoothedHorzAxis = HorzAxis;
					SmoothedVertAxis = VertAxis;
				}
				
				// Components not named by either control keep their previous velocity, so with the
				// defaults X and Z, velocity.y never changes here.
				DoUpdatedVelocities( deltaTime, _horizontalControls, SmoothedHorzAxis );
				DoUpdatedVelocities( deltaTime, _verticalControls, SmoothedVertAxis );
				
				move = _velocity * deltaTime;
				
				// Only outward motion past a bound is cancelled, so one step can overshoot. With
				// width 30, x 29.8 and move 0.5, x ends at 30.3, and after that positive moves
				// become 0.
				move.x = ClampMovement( move.x, _transform.position.x, -_movementWidth, _movementWidth );
				
				move.y = ClampMovement( move.y, _transform.position.y, _movementHeightMin, _movementHeightMax  );
				
				move.z = ClampMovement( move.z, _transform.position.z, _movementDistMin, _movementDistMax );
			}
			else
			{
				move = _JetPackDirection;
				
				// Pulls back toward the start z at up to 1 unit. deltaZ of -0.5 gives move.z 0.5,
				// deltaZ of 3 gives -1, and within 0.1 the z of _JetPackDirection is kept.
				float deltaZ = transform.position.z - _initialPosition.z;
				float absDeltaZ = Mathf.Abs( deltaZ );
				
				if( absDeltaZ > 0.1f )
				{
					float scalar = Mathf.Clamp( absDeltaZ, 0.0f, 1.0f );
					if( deltaZ < 0.0f )
					{
						move.z = scalar;
					}
					else
					{
						move.z = -1.0f * scalar;
					}
				}
				
				// A held touch or left mouse button reverses the x thrust.
				bool	controllingJetpack = ( Input.touchCount > 0 || Input.GetMouseButton( 0 ) );
				
				_velocity.z = GetUpdatedVelocity( deltaTime, _velocity.z, move.z * _JetPackThurstScaler, _upDownSpeed );
				
				if( !controllingJetpack && gameObject.transform.position.x < _JetPackThrustMax )
				{
					_velocity.x = GetUpdatedVelocity( deltaTime, _velocity.x, move.x * _JetPackThurstScaler, _sidewaysSpeed );
					move = _velocity * deltaTime;	
				}
				else if( controllingJetpack && gameObject.transform.position.x > _JetPackReturnMax )
				{
					_velocity.x = GetUpdatedVelocity( deltaTime, _velocity.x, move.x * -1.0f * _JetPackThurstScaler, _sidewaysSpeed );
					move = _velocity * deltaTime;	
				}
				else
				{
					// Past the limit for the current input only z moves. _velocity.x keeps its
					// value, so banking still reflects it.
					move = Vector3.zero;
					move.z = _velocity.z * deltaTime;
				}
			}
			
			if( null != _rigidbody )
			{ 
				if( move != Vector3.zero )
				{
					_rigidbody.MovePosition( _rigidbody.position + move );		
					_rigidbody.velocity = Vector3.zero;
				}
				else
				{
					// A zero move wakes the rigidbody instead of moving it.
					_rigidbody.WakeUp();
				}
			}
			else if( null != _character )
			{
				_character.Move( move );
			}
			else if( null != _collider )
			{
				// This last fallback moves the transform directly, with no collision handling.
				_collider.transform.position += move;
			}
			
			ApplyBankingRotation();
			
			ApplyBankingAnimations();
			
			DoAttack( _inputHeld || _autoAttack );
		}
		
		void DoUpdatedVelocities( float deltaTime, Direction controls, float axis )
		{
			switch( controls )
			{
				case Direction.X: 
					_velocity.x = GetUpdatedVelocity( deltaTime, _velocity.x, axis, _sidewaysSpeed );
					break;
				case Direction.Y: 
					_velocity.y = GetUpdatedVelocity( deltaTime, _velocity.y, axis, _upDownSpeed );
					break;
				case Direction.Z: 
					_velocity.z = GetUpdatedVelocity( deltaTime, _velocity.z, axis, _forwardSpeed );
					break;
				case Direction.INV_X: 
					_velocity.x = GetUpdatedVelocity( deltaTime, _velocity.x, -axis, _sidewaysSpeed );
					break;
				case Direction.INV_Y: 
					_velocity.y = GetUpdatedVelocity( deltaTime, _velocity.y, -axis, _upDownSpeed );
					break;
				case Direction.INV_Z: 
					_velocity.z = GetUpdatedVelocity( deltaTime, _velocity.z, -axis, _forwardSpeed );
					break;
			}
		}
		
		/// <summary>
		/// Uses the acceleration rate only when velocity and direction share a strict sign, so a
		/// velocity of 0 uses deceleration. With velocity 10, direction 1, speed 20, rate 16 and a
		/// 0.02 step, t is 0.32 and SmoothStep gives about 12.42.
		/// </summary>
		float GetUpdatedVelocity( float deltaTime, float velocity, float direction, float speed )
		{
			if( ( velocity < 0.0f && direction < 0.0f ) || ( velocity > 0.0f && direction > 0.0f ) )
			{
				// accelerating
				velocity = Mathf.SmoothStep( velocity, ( direction * speed ), _acceleration * deltaTime );
			}
			else
			{
				// decelerating
				velocity = Mathf.SmoothStep( velocity, ( direction * speed ), _deceleration * deltaTime );
			}
			return velocity;
		}
		
		/// <summary>
		/// Returns movement as is, or 0 when the position is already outside a bound and the
		/// movement heads further out.
		/// </summary>
		float ClampMovement( float movement, float position, float negativeExt, float positiveExt )
		{
			if( position < negativeExt && movement < 0.0f )
			{
				movement = 0.0f;
			}
			else if( position > positiveExt && movement > 0.0f )
			{
				movement = 0.0f;
			}
			return movement;
		}
		
		/// <summary>
		/// Maps a screen x to -1..1 around the middle of the screen. The dead area is dampenDelta
		/// times half the width.
		/// </summary>
		float GetMovementDirectionFromScreenLocationX( float screenX, float dampenDelta )
		{
			float halfScreenX = Screen.width * 0.5f;
			return GetMovementDirectionFromLocation( screenX, dampenDelta * halfScreenX, halfScreenX );
		}
		
		float GetMovementDirectionFromScreenLocationY( float screenY, float dampenDelta )
		{
			float halfScreenY = Screen.height * 0.5f;
			return GetMovementDirectionFromLocation( screenY, dampenDelta * halfScreenY, halfScreenY );
		}
		
		/// <summary>
		/// Linear within deltaArea of centerX and saturating beyond it. With centerX 500 and
		/// deltaArea 175, an x of 587.5 gives 0.5 and an x of 200 gives -1. A deltaArea near 0
		/// gives ±1, and exactly centerX gives +1.
		/// </summary>
		float GetMovementDirectionFromLocation( float screenX, float deltaArea, float centerX )
		{
			float movementDirection = 0.0f;
			
			if( deltaArea > float.Epsilon )
			{
				if( screenX < centerX )
				{
					movementDirection = Mathf.Clamp( ( screenX - centerX ), -deltaArea, 0.0f ) / deltaArea;
				}
				else
				{
					movementDirection = Mathf.Clamp( ( screenX - centerX ), 0.0f, deltaArea ) / deltaArea;
				}
			}				
			else
			{
				movementDirection = ( screenX < centerX ) ? -1.0f : 1.0f;
			}
			
			return movementDirection;
		}

		/// <summary>
		/// Moves smoothedAxis toward the target by smoothingAmount times deltaTime without
		/// overshooting, and drops it to 0 first when the sign flips. From -0.6 toward 1 at 3 and a
		/// 0.02 step, it becomes 0 and then 0.06.
		/// </summary>
		void ApplyAxisSmoothing( float deltaTime, ref float smoothedAxis, float unsmoothedAxis, float smoothingAmount )
		{
			float smoothDeltaTime = deltaTime * smoothingAmount;

			if( smoothedAxis < unsmoothedAxis )
			{
				if( smoothedAxis < 0.0f && unsmoothedAxis > float.Epsilon )
				{
					smoothedAxis = 0.0f;
				}
				smoothedAxis += smoothDeltaTime;
				if( smoothedAxis > unsmoothedAxis )
				{
					smoothedAxis = unsmoothedAxis;
				}
			}
			else
			{
				if( smoothedAxis > 0.0f && unsmoothedAxis < -float.Epsilon )
				{
					smoothedAxis = 0.0f;
				}
				smoothedAxis -= smoothDeltaTime;
				if( smoothedAxis < unsmoothedAxis )
				{
					smoothedAxis = unsmoothedAxis;
				}
			}
		}
			
		void HandleLimitedMovementScheme( float deltaTime, out bool useInputSmoothing )
		{
			useInputSmoothing = true;
			
			// The multi-touch flag separates the touch and tilt path from the mouse and keyboard
			// paths.
			if( Input.multiTouchEnabled == true )
			{
				AccelerationHelper.OnUpdate();
				RawHorzAxis = -AccelerationHelper.Acceleration.y;
			
				if( _touchModeEnabled == true )
				{
					if( Input.touchCount > 0 )
					{
						HorzAxis = 0;
						int horzAxisCount = 0;
						for( int i = 0; i < Input.touchCount; ++i )
						{
							if( UIManager.instance.DidPointerHitUI( i ) == false )
							{
								// Averages the touches that are not on UI. On a 1000 pixel wide
								// screen with 0.35, touches at 100 and 600 give -1 and 0.571,
								// which average to -0.214.
								HorzAxis += GetMovementDirectionFromScreenLocationX( Input.GetTouch( i ).position.x, _touchModeScreenDampenDelta );
								++horzAxisCount;
							}
						}
						
						if( horzAxisCount > 0 )
						{
							HorzAxis /= horzAxisCount;
							
							// A partial value skips smoothing, while a full ±1 still ramps.
							if( Mathf.Abs( HorzAxis ) < 1.0f )
							{
								useInputSmoothing = false;
							}
							
							RawHorzAxisAtLastTouch = RawHorzAxis;
							_touchSuppressingAccel = true;
							_inputHeld = true;
						}
					}
					else
					{
						HorzAxis = 0.0f;
						if( _touchSuppressingAccel && Mathf.Abs( RawHorzAxisAtLastTouch - RawHorzAxis ) > _touchBackToAccelTiltDelta )
						{
							_touchSuppressingAccel = false;
						}
					}
				}
				
				if( _accelerometerModeEnabled == true && _touchSuppressingAccel == false )
				{
					float rawHorzAxisIgnoringTouch = RawHorzAxis;
					
					// Readings within 0.05 of 0 count as level.
					float smallest = 0.05f;
					if( Mathf.Abs(rawHorzAxisIgnoringTouch) <= smallest )
					{
						rawHorzAxisIgnoringTouch = 0.0f;
					}
				
					if (!Utilities.AreFloatsEqual(rawHorzAxisIgnoringTouch, 0.0f))
					{
						// Tilt is clamped to ±0.3, smoothed, then scaled so 0.3 maps to 1, so a
						// smoothed tilt of 0.15 gives an axis of 0.5.
						float maxTilt = 0.3f;
						float minTilt = -maxTilt;
						float currTilt = Mathf.Clamp(rawHorzAxisIgnoringTouch, minTilt, maxTilt);
						float tiltSmoothing = 10.0f;
						float curSmoothedTilt = Mathf.SmoothStep(_iPhoneTiltSmoothed, currTilt, tiltSmoothing * deltaTime);
					
						_iPhoneTiltSmoothed = curSmoothedTilt;
						HorzAxis = _iPhoneTiltSmoothed * (1.0f / maxTilt);
						_inputHeld = true;
					}
					else
					{
						HorzAxis = 0.0f;
					}
					
					// Smoothing is turned off because the tilt is already smoothed above.
					useInputSmoothing = false;
				}
			}
			else if (Input.GetMouseButton(0) && UIManager.instance.DidPointerHitUI( 0 ) == false )
			{			
				HorzAxis = GetMovementDirectionFromScreenLocationX( Input.mousePosition.x, _mouseScreenDampenDelta );
	
				useInputSmoothing = false;
				_inputHeld = true;
			}
			else
			{
				// Raw keyboard axis, and smoothing stays on for it.
				HorzAxis = Input.GetAxisRaw( "Horizontal" );				
				_inputHeld = Mathf.Abs( HorzAxis ) > float.Epsilon;
			}
		}

		void HandleFullRangeMovementScheme( out bool useInputSmoothing )
		{
			// The player's screen position serves as the reference point. Adding half the screen
			// and subtracting this position makes the centre test compare against the player: with
			// the player at x 300 on a 1000 pixel screen, a touch at 400 becomes 600, which is 100
			// past the centre.
			Vector3 playerScreenPosition = Camera.mainCamera.WorldToScreenPoint( _transform.position );
			
			useInputSmoothing = true;
			if( Input.multiTouchEnabled == true )
			{
				HorzAxis = 0.0f;
				VertAxis = 0.0f;
				
				// Only touch 0 is checked here before entering. Each handled touch is checked
				// again below.
				if( Input.touchCount > 0 && UIManager.instance.DidPointerHitUI( 0 ) == false )
				{
					if( true == _VirtualJoystickCenter )
					{
						if( false == _VirtualJoystickJustPressed )
						{
							_VirtualJoystickCenterPosition = Input.GetTouch(0).position;
							_VirtualJoystickJustPressed = true;
						}
						
						float halfScreenX = Screen.width * 0.5f;
						float halfScreenY = Screen.height * 0.5f;
						int handledTouchCount = 0;
						// Only the first touch drives the joystick.
						for( int i = 0; i < 1; ++i )
						{
							if( UIManager.instance.DidPointerHitUI( i ) == false )
							{
								HorzAxis += GetMovementDirectionFromScreenLocationX( Input.GetTouch( i ).position.x - _VirtualJoystickCenterPosition.x + halfScreenX, _touchModeScreenDampenDelta );
								VertAxis += GetMovementDirectionFromScreenLocationY( Input.GetTouch( i ).position.y - _VirtualJoystickCenterPosition.y + halfScreenY, _touchModeScreenDampenDelta );
								++handledTouchCount;
							}
						}
						
						if( handledTouchCount > 0 )
						{
							HorzAxis /= handledTouchCount;
							VertAxis /= handledTouchCount;
						
							useInputSmoothing = false;
						
							_touchSuppressingAccel = true;
							_inputHeld = true;
						}
					}
					else
					{
						float halfScreenX = Screen.width * 0.5f;
						float halfScreenY = Screen.height * 0.5f;
						int handledTouchCount = 0;
						for( int i = 0; i < Input.touchCount; ++i )
						{
							if( UIManager.instance.DidPointerHitUI( i ) == false )
							{
								HorzAxis += GetMovementDirectionFromScreenLocationX( Input.GetTouch( i ).position.x + halfScreenX - playerScreenPosition.x, _touchModeScreenDampenDelta );
								VertAxis += GetMovementDirectionFromScreenLocationY( Input.GetTouch( i ).position.y + halfScreenY - playerScreenPosition.y, _touchModeScreenDampenDelta );
								++handledTouchCount;
							}
						}
						
						if( handledTouchCount > 0 )
						{
							HorzAxis /= handledTouchCount;
							VertAxis /= handledTouchCount;
						
							useInputSmoothing = false;
						
							_touchSuppressingAccel = true;
							_inputHeld = true;
						}
					}
				}
				else
				{
						// Releasing every touch lets the next press set a new centre.
						_VirtualJoystickJustPressed = false;
				}
			}
			else if(Input.GetMouseButton(0) && UIManager.instance.DidPointerHitUI( 0 ) == false )
			{			
				float halfScreenX = Screen.width * 0.5f;
				float halfScreenY = Screen.height * 0.5f;
				// Same player-relative mapping as touch, with the mouse dead area.
				HorzAxis = GetMovementDirectionFromScreenLocationX( Input.mousePosition.x + halfScreenX - playerScreenPosition.x, _mouseScreenDampenDelta );
				VertAxis = GetMovementDirectionFromScreenLocationY( Input.mousePosition.y + halfScreenY - playerScreenPosition.y, _mouseScreenDampenDelta );
				
				useInputSmoothing = false;
				_inputHeld = true;
			}
			else
			{
				HorzAxis = Input.GetAxisRaw( "Horizontal" );
				VertAxis = Input.GetAxisRaw( "Vertical" );
				
				_inputHeld = Mathf.Abs( HorzAxis ) > float.Epsilon || Mathf.Abs( VertAxis ) > float.Epsilon;
			}
		}

		/// <summary>
		/// Scrubs the banking pose for the side of travel. velocity.x of -12.5 at speed 25 sets
		/// Bank Left to 0.5 and turns Bank Right off.
		/// </summary>
		void ApplyBankingAnimations()
		{
			if( null != _animBankLeft )
			{
				if( _velocity.x < -float.Epsilon )
				{
					_animBankLeft.normalizedTime = -( _velocity.x / _sidewaysSpeed );
					_animBankLeft.enabled = true;
				}
				else
				{
					_animBankLeft.normalizedTime = 0.0f;
					_animBankLeft.enabled = false;
				}
			}
			
			if( null != _animBankRight )
			{
				if( _velocity.x > float.Epsilon )
				{
					_animBankRight.normalizedTime = ( _velocity.x / _sidewaysSpeed );
					_animBankRight.enabled = true;
				}
				else
				{
					_animBankRight.normalizedTime = 0.0f;
					_animBankRight.enabled = false;
				}
			}	
		}
		
		/// <summary>
		/// velocity.x of 12.5 at speed 25 with a maximum of 20 gives a roll of -10 degrees. The
		/// rotation is written only when the angle changes.
		/// </summary>
		void ApplyBankingRotation()
		{
			float BankedAngle = ( _velocity.x / _sidewaysSpeed ) * -_maxBankAngle;
			if( !Utilities.AreFloatsEqual(_curRotation, BankedAngle) )
			{
				_curRotation = BankedAngle;
				_transform.localRotation = Quaternion.Euler ( _initialRotation.x, _initialRotation.y, _curRotation );
			}
		}

		/// <summary>
		/// Begins or stops emitting only when the jet's state differs from the request, so each
		/// step's call does not restart it.
		/// </summary>
		void DoAttack( bool AttackButtonHeld )
		{
			if( AttackButtonHeld )
			{
				if( null != _FlameJetInstance && _FlameJetInstance.IsEmitting() == false)
				{
					_FlameJetInstance.BeginEmit();
				}
			}
			else
			{
				if( null != _FlameJetInstance && _FlameJetInstance.IsEmitting() == true  )
				{
					_FlameJetInstance.StopEmit();
				}
			}
		}
	} // end public class PlayerController
