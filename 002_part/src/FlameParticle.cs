/*
 * Moves a pooled flame along a falling arc, grows it over time and turns it to match the camera;
 * on trigger contact it tells the object it hit and returns itself to the pool.
 * SetPositionAndDirection seeds the position and starting velocity. OnEnable resets the scale and
 * timer so a reused instance starts over. A PauseWorld message freezes FixedUpdate until it is
 * cleared.
 */
using UnityEngine;

/// <summary>
/// Simple flame particle script
/// </summary>
public class FlameParticle : MonoBehaviour
{
	private Camera _camera;
	private Transform _transform;
	private Vector3 _velocity;
	private bool _paused = false;

	public float _initialScale = 0.2f;
	public float _finalScale = 3.0f;
	public float _timeForScale = 1.0f;
	private float _time;

	private void Awake()
	{
		_transform = transform;
		_camera = FindObjectOfType(typeof(Camera)) as Camera;

		Messenger<bool>.AddListener(gameObject, "PauseWorld", OnPauseWorld);
	}

	private void OnDestroy()
	{
		Messenger<bool>.RemoveListener(gameObject, "PauseWorld", OnPauseWorld);
	}

	private void OnEnable()
	{
		_transform.localScale = new Vector3(_initialScale, _initialScale, _initialScale);
		_time = 0.0f;
	}

	private void OnPauseWorld(ref bool pause)
	{
		_paused = pause;
	}

	void FixedUpdate()
	{
		if (_paused)
		{
			return;
		}

		_transform.position += _velocity * Time.fixedDeltaTime;
		// Gravity of 20 units per second squared is applied after the move, so the first step uses
		// the launch velocity unchanged.
		_velocity.y += -20.0f * Time.fixedDeltaTime;

		_time += Time.fixedDeltaTime;
		// Scale grows linearly and then holds; with the defaults at _time 0.5, s = 0.5 / 1 * 2.8 +
		// 0.2 = 1.6, and from 1 second on it stays 3.0.
		float s = Mathf.Min(_time, _timeForScale) / _timeForScale * (_finalScale - _initialScale) + _initialScale;
		_transform.localScale = new Vector3(s, s, s);

		// face the player
		if (null != _camera)
		{
			Vector3 cameraAngles = _camera.transform.rotation.eulerAngles;
			// Copies the camera's full rotation so the flat flame faces the same way as the view.
			_transform.rotation = Quaternion.Euler(cameraAngles);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		GameObject refGO = gameObject;
		// The flame passes itself by ref so a listener on the hit object can tell what damaged it.
		Messenger<GameObject>.Broadcast(other.gameObject, "DamageHit", ref refGO);

		GameObjectPoolManager.Destroy(gameObject);
	}

	public void SetPositionAndDirection(Vector3 position, Vector3 direction)
	{
		_transform.position = position;
		_velocity = direction;
	}
}
