using UnityEngine;
using System.Collections;

/// <summary>
/// Magnet pickup. Touching it broadcasts the settings of the highest enabled upgrade to the
/// player's listener, and the base class then handles it as an ordinary pickup.
/// </summary>
public class MagnetCollider : NutCollider
{
    [System.Serializable]
    public class SUpgrade
    {
        public GameObject _FX; // show the FX
        public float duration; // How long the magnet lasts
        public GameObject _magnetPrefab; // the magnet object to clone
        public bool _collectMegaCoral;
        public int _optionID = -1; // option ID to enable this update
    }

    float _duration;
    GameObject _prefab;
    bool _collectMegaCoral;    

    // Create an array for store upgrades
    public SUpgrade[] _upgrades;
    /// <summary>
    /// base.OnEnable also starts the nut-upgrade coroutine, but only when _nutUpgrades is not
    /// empty.
    /// </summary>
    protected override void OnEnable()
    {
        StartCoroutine(UpdateItem());
        base.OnEnable();
    }

    IEnumerator UpdateItem()
    {
        // The settings are read one frame after enabling. A trigger in that first frame would
        // broadcast the earlier values, which on first use means a null prefab.
        yield return null;
        // update with current scheme
        int updateLevel = 0;
        for ( int i = 0 ; i < _upgrades.Length ; i++ ) {
            // make sure upgraded are deactivated
            if ( null != _upgrades[i]._FX ) {
                _upgrades[i]._FX.SetActiveRecursively(false);
            }
            // check to see if these particular options are active
            if ( _upgrades[i]._optionID == -1 || QuavaVoAPIUtilities.GetHasOption(_upgrades[i]._optionID) ) {
                // The last matching entry wins, so upgrades must be ordered lowest to highest. If
                // nothing matches, entry 0 is used. An empty array sets nothing.
                updateLevel = i;
            }
        }
        // activate highest version
        if (updateLevel < _upgrades.Length) {
            _prefab = _upgrades[updateLevel]._magnetPrefab;
            _duration = _upgrades[updateLevel].duration;
            _collectMegaCoral = _upgrades[updateLevel]._collectMegaCoral;
            if ( null != _upgrades[updateLevel]._FX ) {
                _upgrades[updateLevel]._FX.SetActiveRecursively(true);
            }
        }
    }

    /// <summary>
    /// Called when [trigger enter].
    /// </summary>
    /// <param name="other">The other.</param>
    public override void OnTriggerEnter(Collider other)
    {
        Messenger<GameObject, float, bool>.BroadcastToAllListeners("ActivateMagnet", ref _prefab, ref _duration, ref _collectMegaCoral);
        base.OnTriggerEnter(other);
    }
}
