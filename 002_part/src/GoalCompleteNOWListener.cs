using UnityEngine;


public class GoalCompleteNOWListener : MonoBehaviour
{
	// seconds to show after which goal complete message will auto-dismiss
	public float _SecondsForDisplay = 3.5f;


    /// <summary>
    /// Text object for the actual goal message.
    /// </summary>
    public SpriteText _Title;

    /// <summary>
    /// Text object for the flavor text that appears under the goal message.
    /// </summary>
    public SpriteText _Description;


    /// <summary>
    /// Holder object to add icon prefab to
    /// </summary>
    public Transform _IconHolderTransform;


    /// <summary>
    /// Effect to play when this panel is shown
    /// </summary>
    public BasicEffect _EffectOnBringIn;

    /// <summary>
    /// Effect to play when this panel is destroyed
    /// </summary>
    public BasicEffect _EffectOnDismiss;

    /// <summary>
    /// Icon prefab that is currently showing.
    /// Useful so we don't create the prefab each frame.
    /// </summary>
    private GameObject _IconPrefab;

    /// <summary>
    /// Actual object created from this icon prefab.
    /// </summary>
    private GameObject _Icon;

    /// <summary>
    /// The UI panel associated with this particular object.
    /// </summary>
    private UIPanel _Panel;


	
	/// <summary>
	/// Hack to help ignore goal complete messages until this system
	/// is turned on again.
	/// </summary>
	private bool _Paused = true;
	
	void Awake()
	{
		_Panel = gameObject.GetComponent<UIPanel>();
	}

    void OnEnable()
    {
		Messenger<int, int, int>.AddListener(gameObject, "GoalComplete", OnGoalComplete);
		Messenger<bool>.AddListener(gameObject, "PauseWorld", OnPauseWorld);
    }

    void OnDisable()
    {
		Messenger<int, int, int>.RemoveListener(gameObject, "GoalComplete", OnGoalComplete);
		Messenger<bool>.RemoveListener(gameObject, "PauseWorld", OnPauseWorld);
    }
	
	void OnPauseWorld(ref bool pause)
	{
		_Paused = pause;
	}

	/// <summary>
	/// Each call brings in the panel and schedules its auto-dismiss. Goals that arrive quickly
	/// one after another leave only the last goal's dismissal pending.
	/// </summary>
	void OnGoalComplete(ref int id, ref int scoreBeforeComplete, ref int scoreAfterComplete)
	{
		if (_Paused)
			return;
		
		TaskListener.STask task = new TaskListener.STask();
		Messenger<int, TaskListener.STask>.BroadcastToAllListeners("GetTask", ref id, ref task);
		
		if (null != _Title)
		{
			if(_Title.Text != task.name)
				_Title.Text = task.name;
		}

        if (null != _Description)
        {
			if(_Description.Text != task.description)
            	_Description.Text = task.description;
        }
		
		if (null != _IconHolderTransform)
		{
			if (_IconPrefab != task.iconPrefab)
			{
				_IconPrefab = task.iconPrefab;
				if (null != _Icon)
				{
					GameObject.Destroy(_Icon);
					_Icon = null;
				}
				if (null != _IconPrefab)
				{
					_Icon = GameObject.Instantiate(_IconPrefab, _IconHolderTransform.position, _IconHolderTransform.rotation) as GameObject;
					_Icon.transform.parent = _IconHolderTransform;
				}
			}
		}

        if (null != _Panel)
        {
			if (null != _EffectOnBringIn)
				BasicEffect.PlayEffect(_Panel.gameObject, _EffectOnBringIn);
            _Panel.BringIn();

            // call to auto-dismiss screen; an earlier goal's pending dismissal is dropped
            CancelInvoke("OnDismiss");
            Invoke("OnDismiss", _SecondsForDisplay);
        }
	}

    // automatically called after display time has passed
    void OnDismiss()
    {
        if (null != _Panel)
        {
			if (null != _EffectOnDismiss)
				BasicEffect.PlayEffect(_Panel.gameObject, _EffectOnDismiss);
            _Panel.Dismiss();
        }
    }
}
