/*
 * Shows or hides this object according to how many messages of the day exist. On enable it listens
 * for "MOTDCountChanged" and also checks at once, so the state is correct even if the count
 * changed while the object was disabled. Each check asks the message handler for the total through
 * a "GetMOTDCount" query. The three methods at the end only forward paging and read notices to the
 * handler.
 */
using UnityEngine;

public class MOTDCountListener : MonoBehaviour 
{
    private MeshRenderer _render;
    private UIButton _button;
    /// <summary>
    /// Minimum number of messages needed to show the object; with the default of 1, an empty list
    /// hides it.
    /// </summary>
    public int _requiredCountForVisible = 1;

    void Awake()
    {
        _render = GetComponent<MeshRenderer>();
        _button = GetComponent<UIButton>();
    }

    void OnEnable()
    {
        Messenger.AddListener(this.gameObject, "MOTDCountChanged", OnMOTDCountChanged);
        OnMOTDCountChanged();
    }

    void OnDisable()
    {
        Messenger.RemoveListener(this.gameObject, "MOTDCountChanged", OnMOTDCountChanged);
    }

    void OnMOTDCountChanged()
    {
        int MOTDCount = 0;
        // The count starts at 0; the handler's OnGetMOTDCount overwrites it with the list length.
        Messenger<int>.BroadcastToAllListeners("GetMOTDCount", ref MOTDCount);

        if (MOTDCount >= _requiredCountForVisible)
        {
            ShowSelf();
        }
        else 
        {
            HideSelf();
        }
    }

    private void ShowSelf()
    {
        if (null != _render)
        {
            _render.enabled = true;
        }
        if (null != _button)
        {
            _button.controlIsEnabled = true;
        }
    }

    private void HideSelf()
    {
        if (null != _render)
        {
            _render.enabled = false;
        }
        if (null != _button)
        {
            _button.controlIsEnabled = false;
        }
    }

    #region User_Interface
    void IncrementMOTD()
    {
        Messenger.BroadcastToAllListeners("IncrementCurrentMOTD");
    }

    void DecrementMOTD()
    {
        Messenger.BroadcastToAllListeners("DecrementCurrentMOTD");
    }

    void SendMOTDOpenNotify()
    {
        Messenger.BroadcastToAllListeners("MOTDOpenNotify");
    }

    #endregion
}
