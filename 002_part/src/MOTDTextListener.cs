/*
 * Fills the subject, body and message-number texts for the current message of the day. On enable
 * and on every "CurrentMOTDChanged" notice, it queries the handler for subject, body and index. It
 * then writes each value into its SpriteText if one is assigned.
 */
using UnityEngine;

public class MOTDTextListener : MonoBehaviour 
{
    public SpriteText _SpriteTextSubject;
    public SpriteText _SpriteTextBody;
    public SpriteText _SpriteTextMessageNumber;
    
    private string _MOTDSubject;
    private string _MOTDBody;
    private int _MOTDIndex;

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
        // Reset before each query; a null answer, such as the handler gives when no message exists
        // at the index, becomes an empty string.
        _MOTDSubject = null;
        Messenger<string>.BroadcastToAllListeners("GetCurrentMOTDSubject", ref _MOTDSubject);
        if (_MOTDSubject == null)
        {
            _MOTDSubject = string.Empty;
        }

        _MOTDBody = null;
        Messenger<string>.BroadcastToAllListeners("GetCurrentMOTDBody", ref _MOTDBody);
        if (_MOTDBody == null)
        {
            _MOTDBody = string.Empty;
        }

        _MOTDIndex = 0;
        Messenger<int>.BroadcastToAllListeners("GetCurrentMOTDIndex", ref _MOTDIndex);

        if (null != _SpriteTextSubject)
        {
            // Each text is assigned only when it differs from what is shown.
            if (_SpriteTextSubject.Text != _MOTDSubject)
            {
                _SpriteTextSubject.Text = _MOTDSubject;
            }
        }

        if (null != _SpriteTextBody)
        {
            if (_SpriteTextBody.Text != _MOTDBody)
            {
                _SpriteTextBody.Text = _MOTDBody;
            }
        }

        if (null != _SpriteTextMessageNumber)
        {
            // The number is shown one-based: index 0 appears as "1".
            if (_SpriteTextMessageNumber.Text != (_MOTDIndex+1).ToString())
            {
                _SpriteTextMessageNumber.Text = (_MOTDIndex+1).ToString();
            }
        }
    }

}
