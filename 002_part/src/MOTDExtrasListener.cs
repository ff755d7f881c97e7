/*
 * Shows a link button for the current message of the day only when that message has an extra
 * value. Each "CurrentMOTDChanged" notice fetches the extra again through a "GetCurrentMOTDExtra"
 * query, and ProcessMOTDExtra opens the kept value with Application.OpenURL.
 */
using UnityEngine;

public class MOTDExtrasListener : MonoBehaviour 
{
    private MeshRenderer[] _render;
    private UIButton _button;
    private string _MOTDExtra;
    private SpriteText _text;

    void Awake()
    {
        // Passing true includes inactive children, so renderers on hidden child objects are
        // switched too.
        _render = GetComponentsInChildren<MeshRenderer>(true);
        _button = GetComponent<UIButton>();
        _text = GetComponentInChildren<SpriteText>();
    }

    void OnEnable()
    {
        Messenger.AddListener(this.gameObject, "CurrentMOTDChanged", OnCurrentMOTDChanged);
        OnCurrentMOTDChanged();
    }

    void OnDisable()
    {
        Messenger.RemoveListener(this.gameObject, "CurrentMOTDChanged", OnCurrentMOTDChanged);
    }

    void OnCurrentMOTDChanged()
    {
        _MOTDExtra = null;
        Messenger<string>.BroadcastToAllListeners("GetCurrentMOTDExtra", ref _MOTDExtra);

        if (_MOTDExtra != null)
        {
            ShowSelf();
        }
        else
        {
            HideSelf();
        }
    }

    void ProcessMOTDExtra()
    {
        Application.OpenURL(_MOTDExtra);
    }

    private void ShowSelf()
    {
        foreach (MeshRenderer r in _render)
        {
            r.enabled = true;
        }
        if (null != _button)
        {
            // An extra of the form "label|target" is split. For example, "Shop|target" puts "Shop"
            // on the text (the child SpriteText if there is one, otherwise the button) and keeps
            // "target" for ProcessMOTDExtra. Text after a second '|' is dropped, and the split
            // only runs when a button exists.
            if (_MOTDExtra.Contains("|"))
            {
                string[] extras = _MOTDExtra.Split('|');
                _MOTDExtra = extras[1];

                if (null != _text)
                {
                    _text.Text = extras[0];
                }
                else
                {
                    _button.Text = extras[0];
                }
            }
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
