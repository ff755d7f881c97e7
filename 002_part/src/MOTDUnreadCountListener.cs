/*
 * Shows a badge with the number of unread messages of the day and hides it when there are none. It
 * refreshes on enable and on each "UnreadMOTDCountChanged" notice, taking the number from the
 * handler's "GetUnreadMOTDCount" answer.
 */
using UnityEngine;

public class MOTDUnreadCountListener : MonoBehaviour 
{

    public SpriteText _SpriteTextUnreadCount;

    private MeshRenderer[] _render;
    private UIButton _button;

    void Awake()
    {
        // Passing true includes inactive children, so every renderer under the badge is switched.
        _render = GetComponentsInChildren<MeshRenderer>(true);
        _button = GetComponent<UIButton>();
    }

    void OnEnable()
    {
        Messenger.AddListener(this.gameObject, "UnreadMOTDCountChanged", CheckForMOTDStatus);
        CheckForMOTDStatus();
    }

    void OnDisable()
    {
        Messenger.RemoveListener(this.gameObject, "UnreadMOTDCountChanged", CheckForMOTDStatus);
    }

    void CheckForMOTDStatus()
    {
        int unreadMOTD = 0;
        Messenger<int>.BroadcastToAllListeners("GetUnreadMOTDCount", ref unreadMOTD);

        // The number text only changes while the badge is shown; when it is hidden, the last
        // number stays in place.
        if (unreadMOTD > 0)
        {
            ShowSelf();

            if (null != _SpriteTextUnreadCount)
            { 
                if (_SpriteTextUnreadCount.Text != unreadMOTD.ToString())
                {
                    _SpriteTextUnreadCount.Text = unreadMOTD.ToString();
                }
            }
        }
        else
        {
            HideSelf();
        }
    }


    private void ShowSelf()
    {
        foreach (MeshRenderer r in _render)
        {
            r.enabled = true;
        }
        if (null != _button)
        {
            _button.controlIsEnabled = true;
        }
    }

    private void HideSelf()
    {
        foreach (MeshRenderer r in _render)
        {
            r.enabled = false;
        }

        if (null != _button)
        {
            _button.controlIsEnabled = false;
        }
    }
}
