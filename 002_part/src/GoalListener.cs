/*
 * Shows the title, description, progress percent and icon of the task tied to goal slot
 * _GoalIndex. Start and each "GoalsUpdated" message first ask listeners through
 * "GetTaskByGoalIndex" for the task id. RefreshText then fetches that task through "GetTask" and
 * writes only the fields that changed. Pausing refreshes the display without looking up the id
 * again. Game over looks it up again after a short delay.
 */
using UnityEngine;

public class GoalListener : MonoBehaviour
{
	public int _GoalIndex = 1;
	
	public SpriteText _Title;
	public SpriteText _Description;
	public SpriteText _Percent;
	
	public Transform _IconHolderTransform;
	
	public bool _DisplayNonPersistantPercent = false;
	public bool _DisplayZeroPercent = false;
	
	// End of public variables
	
	GameObject _IconPrefab;
	
	GameObject _Icon;
	
	/// <summary>
	/// The value -1 means no task, and RefreshText then blanks every label and drops the icon.
	/// </summary>
	int _CurTask = -1;
	
	void OnEnable()
	{		
		Messenger.AddListener( gameObject, "GoalsUpdated", OnGoalsUpdated );
		
		Messenger<bool>.AddListener( gameObject, "PauseWorld", OnPauseWorld );
		
		Messenger<float,int>.AddListener( gameObject, "GameOver", OnGameOver );
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener( gameObject, "GoalsUpdated", OnGoalsUpdated );
		
		Messenger<bool>.RemoveListener( gameObject, "PauseWorld", OnPauseWorld );
		
		Messenger<float,int>.RemoveListener( gameObject, "GameOver", OnGameOver );
	}
	
	void Start()
	{
		UpdateTaskID();
		RefreshText();
	}
	
	void UpdateTaskID()
	{
		// Both values are passed by ref so that a listener can write the matched task id into
		// _CurTask; if no listener writes it, the previous id stays.
		Messenger<int,int>.BroadcastToAllListeners("GetTaskByGoalIndex",ref _GoalIndex,ref _CurTask);
	}
	
	void RefreshText()
	{
		//  If there was no valid task clear out the text and stop.
		if (_CurTask == -1)
		{
			if (_Title != null)
				_Title.Text = string.Empty;
			if (_Description != null)
				_Description.Text = string.Empty;
			if (_Percent != null)
				_Percent.Text = string.Empty;
			if (_Icon != null)
				Destroy(_Icon);
			_Icon = null;
			_IconPrefab = null;
			return;
		}
		
		TaskListener.STask task = new TaskListener.STask();
		Messenger<int,TaskListener.STask>.BroadcastToAllListeners("GetTask",ref _CurTask,ref task);
		
		if (_Title != null)
		{
			if (_Title.Text != task.name)
				_Title.Text = task.name;
		}
		
		if (_Description != null)
		{
			if (_Description.Text != task.description)
				_Description.Text = task.description;
		}
		
		if (_Percent != null)
		{
			string percentText = string.Empty;
			// A percent appears only for persistent tasks unless _DisplayNonPersistantPercent is
			// set. Progress is truncated, so 47.9 shows "47%", and 0 stays blank unless
			// _DisplayZeroPercent is set.
			if ((task.persist)||(_DisplayNonPersistantPercent))
			{
				int prog = ((int)task.progress);
				if ((prog != 0) ||(_DisplayZeroPercent))
				{
					percentText = prog.ToString()+"%";
				}
			}
			
			if (_Percent.Text != percentText)
				_Percent.Text = percentText;
		}

		// The icon is rebuilt only when the prefab reference changes, so repeated refreshes keep
		// the same instance.
		if ((_IconHolderTransform != null)&&(_IconPrefab != task.iconPrefab))
		{
			_IconPrefab = task.iconPrefab;
			if (_Icon != null)
			{
				Destroy(_Icon);
				_Icon = null;
			}
			
			if (_IconPrefab != null)
			{
				//  Create the task's icon under the icon holder.
				_Icon = GameObject.Instantiate(_IconPrefab,_IconHolderTransform.position,_IconHolderTransform.rotation) as GameObject ;
				_Icon.transform.parent = _IconHolderTransform;
			}
		}		
	}
	
	void OnGoalsUpdated()
	{
		UpdateTaskID();
		RefreshText();
	}
	
	void OnPauseWorld(ref bool pause)
	{
		// Only pausing refreshes the display; resuming does nothing.
		if (pause)
		{
			RefreshText();
		}
	}
	
	void OnGameOver(ref float distance,ref int nuts)
	{
		Invoke( "OnGoalsUpdated", .001f ); // Give others a chance to update their goal progress before updating my text.
	}
}
