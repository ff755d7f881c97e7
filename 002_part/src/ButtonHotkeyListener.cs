/*
 * Lets several buttons share a hotkey so that only the visible one with the highest priority
 * fires. When the key goes down over a visible renderer, the button broadcasts a "HotKeyAttempted"
 * claim with its key and priority, and each listener keeps the highest priority it heard for its
 * own key. In LateUpdate, after every Update has run, a visible button whose priority matches that
 * highest claim taps itself, and every listener then resets to -1. With Escape buttons at
 * priorities 0 and 2, only the priority-2 one fires.
 */
using UnityEngine;


public class ButtonHotkeyListener : MonoBehaviour
{
    public KeyCode m_HotKey = KeyCode.Escape;
    public int m_PriorityIndex = 0;

    protected UIButton m_MyButton;
    protected int m_HighestPriority = -1;


    void Awake()
    {
        m_MyButton = GetComponent<UIButton>();
    }

    void OnEnable()
    {
        Messenger<KeyCode, int>.AddListener(gameObject, "HotKeyAttempted", OnHotKeyAttempted);
    }

    void OnDisable()
    {
        Messenger<KeyCode, int>.RemoveListener(gameObject, "HotKeyAttempted", OnHotKeyAttempted);
    }

    void Update()
    {
        CheckForHotkeyAttempt();
    }

    void LateUpdate()
    {
        // Hidden buttons hear the claim too, so only one that is seen fires.
        if (m_HighestPriority == m_PriorityIndex && null != GetComponent<Renderer>() && GetComponent<Renderer>().isVisible)
        {
            ActivateButton();
        }

        m_HighestPriority = -1;
    }

    void OnHotKeyAttempted(ref KeyCode Key, ref int PriorityIndex)
    {
        if (Key == m_HotKey && PriorityIndex > m_HighestPriority)
        {
            m_HighestPriority = PriorityIndex;
        }
    }

    void CheckForHotkeyAttempt()
    {
        if (null != GetComponent<Renderer>() && GetComponent<Renderer>().isVisible && Input.GetKeyDown(m_HotKey))
        {
            // Skips the broadcast when an equal or higher claim was already heard this frame,
            // because it could not win.
            if (m_HighestPriority < m_PriorityIndex)
            {
                Messenger<KeyCode, int>.BroadcastToAllListeners("HotKeyAttempted", ref m_HotKey, ref m_PriorityIndex);
            }
        }
    }

    void ActivateButton()
    {
        if (null != m_MyButton)
        {
            // A synthetic tap, so the button runs the same input path as a touch.
            POINTER_INFO PFakePOINTER_INFO = new POINTER_INFO();
            PFakePOINTER_INFO.evt = POINTER_INFO.INPUT_EVENT.TAP;
            PFakePOINTER_INFO.type = POINTER_INFO.POINTER_TYPE.TOUCHPAD;

            m_MyButton.OnInput(PFakePOINTER_INFO);
        }
    }
}
