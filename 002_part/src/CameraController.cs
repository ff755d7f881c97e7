/*
 * Moves the camera after a player and plays a decaying sine wobble on its field of view. Awake
 * records the starting offset from the player, picks a follow mode by platform and, in full-follow
 * mode, parents the camera to the player so no per-frame work is needed. Events on this object
 * start the wobble and pause or resume it. Update does nothing while paused, which is the starting
 * state, so a PauseWorld(false) must arrive before anything moves.
 */
using UnityEngine;

public class CameraController : MonoBehaviour 
{
    public GameObject _playerObject;
    private Transform _playerTransform;
    private Transform _transform;
    private Camera _camera;

    public enum FollowPlayerType
    {
        NO_FOLLOW,
        FOLLOW_PLAYER_FULL,
        FOLLOW_PLAYER_POS,
        FOLLOW_PLAYER_XPOS_LIMIT,
    };
    public FollowPlayerType _followPlayerPhone = FollowPlayerType.FOLLOW_PLAYER_FULL;
    public FollowPlayerType _followPlayerOther = FollowPlayerType.FOLLOW_PLAYER_POS;
    private FollowPlayerType _followPlayer;
    /// <summary>
    /// Half width of the allowed camera x range, used only in FOLLOW_PLAYER_XPOS_LIMIT.
    /// </summary>
    public float _LimitX = 25.0f;
    Vector3 _positionOffset = Vector3.zero;

    bool _paused = true;

    float _fovDefault = 60.0f;
    float _fovEffectDuration = 0.0f;
    float _fovEffectRemaining = 0.0f;
    float _fovEffectFrequency = 2.0f;
    float _fovEffectAmplitude = 10.0f;
    float _fovEffectFreqDampen = 2.0f;
    /// <summary>
    /// Angular frequency, in radians per second, that the wobble slows toward when dampening is on.
    /// </summary>
    float _fovEffectMinFreq = 1.55f;

    void Awake()
    {
        _transform = GetComponent<Transform>();

        if (null != _playerObject)
        {
            _playerTransform = _playerObject.GetComponent<Transform>();
            // Kept constant for the follow modes; camera at (0,5,-10) and player at (2,0,0) gives
            // (-2,5,-10).
            _positionOffset = _transform.position - _playerTransform.position;

            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                _followPlayer = _followPlayerPhone;    
            }
            else
            {
                _followPlayer = _followPlayerOther;    
            }

            if (FollowPlayerType.FOLLOW_PLAYER_FULL == _followPlayer)
            {
                _transform.parent = _playerTransform;
            }
        }

        _camera = GetComponent<Camera>();
        if (null != _camera)
        {
            // Captured once so every wobble ends back on the starting FOV.
            _fovDefault = _camera.fov;
        }
    }

    void OnEnable()
    {
        Messenger<float, float, float, float>.AddListener(gameObject, "PlayFOVEffect", OnPlayFOVEffect);
        Messenger<bool>.AddListener(gameObject, "PauseWorld", OnPauseWorld);

    }
    void OnDisable()
    {
        Messenger<float, float, float, float>.RemoveListener(gameObject, "PlayFOVEffect", OnPlayFOVEffect);
        Messenger<bool>.RemoveListener(gameObject, "PauseWorld", OnPauseWorld);

    }

    void OnPlayFOVEffect(ref float duration, ref float amplitude, ref float frequency, ref float freqDampen)
    {
        _fovEffectRemaining = _fovEffectDuration = duration;
        _fovEffectAmplitude = amplitude;
        // Converts cycles per second to radians per second for Mathf.Sin; 2 becomes about 12.57.
        _fovEffectFrequency = frequency * Mathf.PI *2.0f;
        _fovEffectFreqDampen = freqDampen;
    }

    void OnPauseWorld(ref bool pause)
    {
        _paused = pause;
    }

	void Update () 
    {
		if (_paused) { return; }

        //Camera follow player   
        if (null != _playerTransform)
        {
            if (FollowPlayerType.FOLLOW_PLAYER_POS == _followPlayer)
            {
                _transform.position = _playerTransform.position + _positionOffset;
            }
            else if (FollowPlayerType.FOLLOW_PLAYER_XPOS_LIMIT == _followPlayer)
            {
                Vector3 pos = _transform.position;
                pos.x = _playerTransform.position.x + _positionOffset.x;

                // Clamps to [-_LimitX, _LimitX]; with limit 25, a computed x of 30 is held at 25.
                if (pos.x < -_LimitX)
                {
                    pos.x = -_LimitX;
                }
                else if (pos.x > _LimitX)
                {
                    pos.x = _LimitX;
                }

                _transform.position = pos;
            }
        }

        if (null != _camera && _fovEffectRemaining > float.Epsilon)
        {
            _fovEffectRemaining -= Time.deltaTime;
            if (_fovEffectRemaining <= float.Epsilon)
            {
                _fovEffectRemaining = _fovEffectDuration = 0.0f;  
                _camera.fov = _fovDefault;
            }
            else
            {
                // FOV is default plus sin(elapsed × frequency) × amplitude; default 60, amplitude
                // 10, elapsed 0.125 s at 4π rad/s gives sin(π/2) = 1, so 70.
                _camera.fov = _fovDefault + (Mathf.Sin((_fovEffectDuration - _fovEffectRemaining) * (_fovEffectFrequency)) * _fovEffectAmplitude);
                if (_fovEffectFreqDampen > float.Epsilon)
                {
                    // Each frame eases the frequency toward the minimum, slowing the oscillation;
                    // SmoothStep clamps its t to 1, so once deltaTime × dampen reaches 1 it lands
                    // on the minimum at once.
                    _fovEffectFrequency = Mathf.SmoothStep(_fovEffectFrequency, _fovEffectMinFreq, Time.deltaTime * _fovEffectFreqDampen);
                }
            }

        }

	}

}
