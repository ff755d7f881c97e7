using UnityEngine;

/// <summary>
/// MagnetPowerupListener
/// - listens for powerup magnet pick-up events
/// </summary>
public class MagnetPowerupListener : MonoBehaviour
{
    public BasicEffect _magnetUseEffect; // effect to play when any magnet effect takes place

    private bool _activated;
    private float _expireTime;
    private GameObject _magnetObj;
    private bool _collectGold;

    /// <summary>
    /// Called when [enable].
    /// </summary>
    void OnEnable()
    {
        Messenger<GameObject, float, bool>.AddListener( gameObject, "ActivateMagnet", new Callback<GameObject, float, bool>( OnActivateMagnet));
        Messenger.AddListener( gameObject, "DeactivateMagnet", new Callback( OnDeactivateMagnet));
        Messenger<int, bool>.AddListener( gameObject, "DoesMagnetSupportNutType", new Callback<int, bool>( OnDoesMagnetSupportNutType));
    }

    /// <summary>
    /// Called when [disable].
    /// </summary>
    void OnDisable()
    {
        Messenger<GameObject, float, bool>.RemoveListener( gameObject, "ActivateMagnet", new Callback<GameObject, float, bool>( OnActivateMagnet));
        Messenger.RemoveListener( gameObject, "DeactivateMagnet", new Callback( OnDeactivateMagnet));
        Messenger<int, bool>.RemoveListener(gameObject, "DoesMagnetSupportNutType", new Callback<int, bool>(OnDoesMagnetSupportNutType));
    }

    /// <summary>
    /// Called when Activate Magnet event happens.
    /// </summary>
    private void OnActivateMagnet (ref GameObject prefab, ref float duration, ref bool collectGold)
    {
        // record nut setting for when it can be used.
        _collectGold = collectGold;

        // A pickup while a magnet is active extends it instead of restarting it. For example, if
        // it expires at 20s and the time is now 15s, a duration of 10 moves expiry to 30s and
        // re-arms it 15s out. The existing magnet object is kept, but _collectGold is taken from
        // the newest pickup.
        if (_activated) {
            CancelInvoke("OnDeactivateMagnet");
            _expireTime += duration;
            Invoke("OnDeactivateMagnet", _expireTime - Time.time);
            return;
        } else {
            // new effect
            _expireTime = Time.time + duration;
            Invoke("OnDeactivateMagnet", _expireTime - Time.time);
        }

        _activated = true;
        _magnetObj = Instantiate( prefab) as GameObject;
        // set magnet to follow player by changing magnet's parent to THIS object's transform
        Transform magnetTransform = _magnetObj.transform;
        Transform trans = transform;
        magnetTransform.position = trans.position;
        magnetTransform.parent = trans;

        if (null != _magnetUseEffect) {
            BasicEffect.PlayEffect(gameObject, _magnetUseEffect);
        }
    }

    /// <summary>
    /// Called when Magnet has timed out.
    /// </summary>
    private void OnDeactivateMagnet ()
    {
        // Clears any pending timer, so a direct DeactivateMagnet broadcast leaves no stale expiry
        // behind.
        CancelInvoke("OnDeactivateMagnet");
        if (!_activated) return;

        _activated = false;

        if (null != _magnetObj) {
            // Detached first so it stops following the player for the rest of the frame, because
            // Destroy only takes effect later.
            _magnetObj.transform.parent = null;
            GameObject.Destroy( _magnetObj);
        }
    }

    /// <summary>
    /// Called when [do magnet support nut type].
    /// </summary>
    /// <param name="nutType">Type of the nut.</param>
    private void OnDoesMagnetSupportNutType(ref int nutType, ref bool supports)
    {
        // 2 = gold coral
        if (nutType == 2) {
            // Gold coral is pulled only if the latest magnet upgrade allows it. Every other type
            // is always pulled.
            supports = _collectGold;
        } else {
            supports = true;
        }
    }
}
