/*
 * Spins an object about one axis at a random speed. Awake picks the axis, a speed between the min
 * and max fields, a random starting angle and possibly a reversed direction. OnEnable then starts
 * a coroutine that turns the transform about thirty times a second. A "PauseWorld" message sets a
 * flag that the coroutine reads, so rotation halts without the coroutine ending.
 */
using System.Collections;
using UnityEngine;

public class RandomRotation : MonoBehaviour
{
	public enum Axis
	{
		RANDOM,
		X,
		Y,
		Z
	}

	public RandomRotation.Axis _WhichAxis;

	public float _AngularVelocityMin = 50f;

	public float _AngularVelocityMax = 100f;

	public bool _RandomizeSpinDirection = true;

	private Vector3 _randomAxis = Vector3.zero;

	private float _angularVelocity;

	private Transform _transform;

	private bool _paused;

	private void Awake()
	{
		this._transform = base.transform;
		switch (this._WhichAxis)
		{
		case RandomRotation.Axis.RANDOM:
		default:
			this._randomAxis.x = UnityEngine.Random.Range(-1f, 1f);
			this._randomAxis.y = UnityEngine.Random.Range(-1f, 1f);
			this._randomAxis.z = UnityEngine.Random.Range(-1f, 1f);
			this._randomAxis.Normalize();
			break;
		case RandomRotation.Axis.X:
			this._randomAxis = Vector3.right;
			break;
		case RandomRotation.Axis.Y:
			this._randomAxis = Vector3.up;
			break;
		case RandomRotation.Axis.Z:
			this._randomAxis = Vector3.forward;
			break;
		}
		this._angularVelocity = UnityEngine.Random.Range(this._AngularVelocityMin, this._AngularVelocityMax);
		this._transform.Rotate(this._randomAxis, UnityEngine.Random.Range(0f, Constants.s_DegreesInCircle));
		// Range(0, 1000) returns 0 to 999, so values under 500 flip the direction in half the
		// cases.
		if (this._RandomizeSpinDirection && UnityEngine.Random.Range(0, 1000) < 500)
		{
			this._angularVelocity = -this._angularVelocity;
		}
	}

	private void OnEnable()
	{
		Messenger<bool>.AddListener(base.gameObject, "PauseWorld", new Callback<bool>(this.OnPauseWorld));
		// A speed of zero starts no coroutine, so the object keeps its random start angle.
		if (Mathf.Abs(this._angularVelocity) > float.Epsilon)
		{
			base.StartCoroutine(this.UpdateRotation());
		}
	}

	private void OnDisable()
	{
		Messenger<bool>.RemoveListener(base.gameObject, "PauseWorld", new Callback<bool>(this.OnPauseWorld));
	}

	private void OnPauseWorld(ref bool pauseWorld)
	{
		this._paused = pauseWorld;
	}

	private IEnumerator UpdateRotation()
	{
		float lastTime = Time.time;
		while (true)
		{
			float thisTime = Time.time;
			float deltaTime = thisTime - lastTime;
			// lastTime moves on even while paused, so time spent paused is never applied as one
			// jump on resume.
			lastTime = thisTime;
			if (!this._paused)
			{
				this._transform.Rotate(this._randomAxis, deltaTime * this._angularVelocity);
			}
			yield return new WaitForSeconds(0.0333f);
		}
	}
}
