using UnityEngine;

/// <summary>
/// NutCollector
/// - controls number of nuts/acorns/coral collected
/// </summary>
public class NutCollector : MonoBehaviour
{
	private int _numNuts;
	private int _numRecordedNuts;
	/// <summary>
	/// Starts paused, so grabs are ignored until the first PauseWorld(false).
	/// </summary>
	private bool _paused = true;

	/// <summary>
	/// Called when [enable].
	/// </summary>
	void OnEnable()
	{
		Messenger<int, int>.AddListener(gameObject, "GrabbedNut", new Callback<int, int>(OnGrabbedNut));
		Messenger<int>.AddListener(gameObject, "GetNutsGrabbed", new Callback<int>(OnGetNutsGrabbed));
		Messenger<bool>.AddListener(gameObject, "PauseWorld", new Callback<bool>(OnPauseWorld));
	}
	
	/// <summary>
	/// Called when [disable].
	/// </summary>
	void OnDisable()
	{
		Messenger<int, int>.RemoveListener(gameObject, "GrabbedNut", new Callback<int, int>(OnGrabbedNut));
		Messenger<int>.RemoveListener(gameObject, "GetNutsGrabbed", new Callback<int>(OnGetNutsGrabbed));
		Messenger<bool>.RemoveListener(gameObject, "PauseWorld", new Callback<bool>(OnPauseWorld));
	}
	
	/// <summary>
	/// Called when [grabbed nut].
	/// </summary>
	/// <param name="type">The type.</param>
	/// <param name="val">The val.</param>
	private void OnGrabbedNut(ref int type, ref int val)
	{
		if (!_paused) {
			// val is the collider's upgraded value, not its type. Coral upgrades therefore raise
			// the score directly.
			_numNuts += val;
			Messenger<int>.BroadcastToAllListeners( "CurrentScore", ref _numNuts);
		}
	}

	/// <summary>
	/// Called when [get nuts grabbed].
	/// </summary>
	/// <param name="nutsGrabbed">The nuts grabbed.</param>
	private void OnGetNutsGrabbed(ref int nutsGrabbed)
	{
		nutsGrabbed = _numNuts;
	}
	
	/// <summary>
	/// Called when [pause world].
	/// </summary>
	/// <param name="pauseWorld">The pause world.</param>
	private void OnPauseWorld(ref bool pauseWorld)
	{
		_paused = pauseWorld;
		if (pauseWorld) {
			RecordNuts();
		}
	}


	/// <summary>
	/// Records the nuts.
	/// </summary>
	private void RecordNuts()
	{
		// Only the part not yet saved goes to the player's nuts, so repeated pauses don't count twice.
		// For example, 30 total with 20 recorded adds 10. A difference of zero or less sends
		// nothing.
		int diffNuts = _numNuts - _numRecordedNuts;
		if ( diffNuts > 0 ) {
			Messenger<int>.BroadcastToAllListeners("AddNuts", ref diffNuts);
		}
		// The record follows the total even when nothing was sent.
		_numRecordedNuts = _numNuts;
	}
}
