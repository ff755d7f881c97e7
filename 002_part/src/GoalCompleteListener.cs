/*
 * Fills a goal-complete panel from a "ShowGoalComplete" message, then animates a rank progress bar
 * from the score before the goal to the score after it. The handler looks up the task and both
 * ranks through messages and builds a fresh bar. It then resets the shared fields that the
 * AnimateProgress coroutine reads every 0.0333 seconds. The coroutine walks the EAnimationStates
 * in order: it waits for the panel, fills to full and celebrates when the rank name changes, then
 * fills to the final fraction. A "GoalCompleteButtonPressed" message ends it on its next step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoalCompleteListener : MonoBehaviour
{
	/// <summary>
	/// Looked up with GameObject.Find once in Start, so the holder must be active by then or no
	/// progress bar is ever built.
	/// </summary>
	public string _ProgressBarHolderName = "Level-Medal-Holder";
	private Transform _ProgressBarHolderTransform;
	public UIProgressBar[] _ProgressBarPrefabs;
	private UIProgressBar _ProgressBar;
	
	public string _ProgressBarProgressTextName = "progress-text";
	private SpriteText _ProgressText;
	
	public BasicEffect _EffectGoalComplete;
	public BasicEffect _EffectLevelUpTitle;
	public BasicEffect _EffectLevelUpProgressBar;
	
	public SpriteText _Rank;
	public SpriteText _Title;
	public SpriteText _Description;
	public SpriteText _Reward;
	
	public Transform _IconHolderTransform;
	/// <summary>
	/// Remembers the prefab that _Icon came from, so the icon is only rebuilt when the task's icon
	/// changes.
	/// </summary>
	private GameObject _IconPrefab;
	private GameObject _Icon;
	
	private UIPanel _Panel;
	
	public string _CoinDescriptor = "Coral";
	
	void OnEnable()
	{
		Messenger<int, int, int, bool>.AddListener(gameObject, "ShowGoalComplete", OnShowGoalComplete);
		Messenger.AddListener(gameObject, "GoalCompleteButtonPressed", OnGoalCompleteButtonPressed);
	}

	void OnDisable()
	{
		Messenger<int, int, int, bool>.RemoveListener(gameObject, "ShowGoalComplete", OnShowGoalComplete);
		Messenger.RemoveListener(gameObject, "GoalCompleteButtonPressed", OnGoalCompleteButtonPressed);
		// Disabling stops the coroutine, so the next goal starts it again.
		_animateProgressActive = false;
	}
	
	void Start()
	{
		_Panel = GetComponent<UIPanel>();
		if (null == _Panel)
			_Panel = GameObjectHelpers.GetComponentInParentRecursive<UIPanel>(gameObject);
		GameObject find = GameObject.Find(_ProgressBarHolderName);
		if (null != find)
			_ProgressBarHolderTransform = find.transform;
	}
	
	public float _timeForProgressAnimation = 5.0f;
	public float _timeForLingeringOnRankUp = 3.5f; // before counting down progress bar
	public float _timeBeforeRewardAnimation = 1.0f;
	public float _timeForPanelOut = 0.5f;
	public float _timeForPanelIn = 0.5f;
	
	/// <summary>
	/// Can arrive while an animation is still running. It overwrites the shared fields and restarts
	/// at WAIT_FOR_PANEL, and it only starts a coroutine when none is active, so the running one
	/// picks up the new goal.
	/// </summary>
	void OnShowGoalComplete(ref int id, ref int scoreBeforeComplete, ref int scoreAfterComplete, ref bool waitForPanel)
	{
		// update text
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
			// Reference comparison: a task with the same prefab keeps the current icon, and a null
			// prefab removes it.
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
		rankBefore = new PlayerRankListener.SRank();
		progressIntoBefore = 0;
		Messenger<int, PlayerRankListener.SRank, int>.BroadcastToAllListeners("GetNextRank", ref scoreBeforeComplete, ref rankBefore, ref progressIntoBefore);
		
		rankAfter = new PlayerRankListener.SRank();
		progressIntoAfter = 0;
		Messenger<int, PlayerRankListener.SRank, int>.BroadcastToAllListeners("GetNextRank", ref scoreAfterComplete, ref rankAfter, ref progressIntoAfter);
		
		// Fractions of each rank's required score; a requirement of zero or less gives 0 instead
		// of dividing. For example, 30 into a rank needing 120 gives 0.25.
		_currentProgressBarVal = rankBefore.requiredScore > 0 ? ((float)progressIntoBefore)/rankBefore.requiredScore: 0;
		_desiredProgressBarVal = rankAfter.requiredScore > 0 ? ((float)progressIntoAfter)/rankAfter.requiredScore: 0;
		// Ranks are compared by name only, so two ranks with the same name count as no level-up.
		bool leveledUp = !(rankBefore.name == rankAfter.name);
		if (null != _ProgressBarHolderTransform && null != _ProgressBarPrefabs && _ProgressBarPrefabs.Length > 0)
		{
			_ProgressText = null;
			// The previous bar is destroyed and a new one is made for every goal, always from the
			// first prefab.
			if (null != _ProgressBar)
				GameObject.Destroy(_ProgressBar.gameObject);
			_ProgressBar = GameObject.Instantiate(_ProgressBarPrefabs[0], _ProgressBarHolderTransform.position, _ProgressBarHolderTransform.rotation) as UIProgressBar;
			_ProgressBar.transform.parent = _ProgressBarHolderTransform;
			_ProgressBar.Value = _currentProgressBarVal;
			
			Transform text = _ProgressBar.transform.Find(_ProgressBarProgressTextName);
			if (null != text)
			{
				_ProgressText = text.gameObject.GetComponent<SpriteText>();
				if (null != _ProgressText)
					_ProgressText.Text = (leveledUp ? rankBefore.requiredScore : progressIntoAfter) + "/" + rankBefore.requiredScore;
			}
		}
		if (null != _Rank)
		{
			if (_Rank.Text != rankBefore.name)
				_Rank.Text = rankBefore.name;
		}
		if (null != _Reward)
		{
			// Built from the pre-goal rank's reward fields.
			string rewards = GetRewardTextFromRank(rankBefore);
			if (_Reward.Text != rewards)
				_Reward.Text = rewards;
		}
		
		_animateState = EAnimationStates.WAIT_FOR_PANEL;
		_timeAtAnimateStart = Time.time;
		// Moving the start back by _timeForPanelIn lets WAIT_FOR_PANEL pass on its first check
		// when no panel transition needs waiting for.
		if (!waitForPanel)
			_timeAtAnimateStart -= _timeForPanelIn;
		if (!_animateProgressActive)
			StartCoroutine(AnimateProgress());
	}
	
	private string GetRewardTextFromRank(PlayerRankListener.SRank rank)
	{
		string rewards = string.Empty;
		
		// Example: 50 nuts and an option titled Shield give "+50 Coral and Shield x1!"; with
		// neither reward the result is an empty string.
		if (rank.rewardNuts > 0)
		{
			rewards += "+" + rank.rewardNuts + " " + _CoinDescriptor;
		}
		
		if (rank.rewardOptionID > 0)
		{
			PlayerOptionParser.Option option = null;
			Messenger<int, PlayerOptionParser.Option>.BroadcastToAllListeners("GetOption", ref rank.rewardOptionID, ref option);
			if (null != option)
			{
				if (rewards.Length > 0)
					rewards += " and ";
				else
					rewards += "+";
				// Fixed at 1, so every option reward reads x1.
				int count = 1;
				rewards += option.Title + " x" + count;
			}
		}
		
		if (rewards.Length > 0)
			rewards += "!";
		
		return rewards;
	}
	
	void OnGoalCompleteButtonPressed()
	{
		// Only sets the state; the coroutine stops on its next step and leaves the bar at its
		// current value.
		_animateState = EAnimationStates.FINISHED_ANIMATING;
	}
	
	/// <summary>
	/// Checked by OnShowGoalComplete so a second AnimateProgress is never started alongside the
	/// first.
	/// </summary>
	bool _animateProgressActive = false;
	/// <summary>
	/// Reset at each state change, so every state measures its time from its own start.
	/// </summary>
	float _timeAtAnimateStart = 0.0f;
	
	float _currentProgressBarVal = 0.0f;
	float _desiredProgressBarVal = 0.0f;
	PlayerRankListener.SRank rankBefore;
	PlayerRankListener.SRank rankAfter;
	int progressIntoBefore = 0;
	int progressIntoAfter = 0;
	EAnimationStates _animateState;
	public enum EAnimationStates
	{
		WAIT_FOR_PANEL,
		COUNTING_TO_NEXT_LEVEL,
		CELEBRATING_LEVEL_UP,
		COUNTING_TO_FINAL_POSITION,
		FINISHED_ANIMATING,
	}
	
	/// <summary>
	/// After a level-up the states run WAIT_FOR_PANEL, COUNTING_TO_NEXT_LEVEL,
	/// CELEBRATING_LEVEL_UP, then COUNTING_TO_FINAL_POSITION, or finish if the new fraction is 0.
	/// Without a level-up it goes straight from waiting to COUNTING_TO_FINAL_POSITION.
	/// </summary>
	IEnumerator AnimateProgress()
	{
		_animateProgressActive = true;
		
		while (true)
		{
			float timeElapsed = Time.time - _timeAtAnimateStart;
			
			if (_animateState == EAnimationStates.FINISHED_ANIMATING)
				break;
			else if (_animateState == EAnimationStates.WAIT_FOR_PANEL)
			{
				if (timeElapsed > _timeForPanelIn)
				{
					if (null != _EffectGoalComplete && null != _IconHolderTransform)
						BasicEffect.PlayEffect(_IconHolderTransform.gameObject, _EffectGoalComplete);
						
					bool leveledUp = !(rankBefore.name == rankAfter.name);
					_animateState = !leveledUp ? EAnimationStates.COUNTING_TO_FINAL_POSITION : EAnimationStates.COUNTING_TO_NEXT_LEVEL;
					_timeAtAnimateStart = Time.time;
				}
			}
			else if (_animateState == EAnimationStates.CELEBRATING_LEVEL_UP)
			{
				if (timeElapsed > _timeForLingeringOnRankUp)
				{
					// Only a positive new fraction gets a second count; the bar restarts from
					// empty and the label switches to the new rank's requirement.
					if (_desiredProgressBarVal > 0.0f)
					{
						_currentProgressBarVal = 0.0f;
						if (null != _ProgressText)	
							_ProgressText.Text = progressIntoAfter + "/" + rankAfter.requiredScore;
						_animateState = EAnimationStates.COUNTING_TO_FINAL_POSITION;
					}
					else
						_animateState = EAnimationStates.FINISHED_ANIMATING;
					_timeAtAnimateStart = Time.time;
				}
			}
			else
			{
				// Mathf.SmoothStep clamps this factor to 1, so once _timeForProgressAnimation
				// seconds have passed the step lands on the target.
				float timeElapsedNormalized = timeElapsed/_timeForProgressAnimation;
				if (_animateState == EAnimationStates.COUNTING_TO_NEXT_LEVEL)
				{
					// The start point is the value reached on the previous step, not the value
					// when the state began, so each step closes a share of the remaining gap.
					_currentProgressBarVal = Mathf.SmoothStep(_currentProgressBarVal, 1.0f, timeElapsedNormalized);
					// Treats 0.975 as full, so the level-up fires without waiting for the last
					// sliver of the approach.
					if (_currentProgressBarVal >= 0.975f || Mathf.Approximately(_currentProgressBarVal, 1.0f))
					{
						_currentProgressBarVal = 1.0f;
						if (null != _EffectLevelUpTitle && null != _Rank)
							BasicEffect.PlayEffect(_Rank.gameObject, _EffectLevelUpTitle);
						if (null != _EffectLevelUpProgressBar && null != _ProgressBar)
							BasicEffect.PlayEffect(_ProgressBar.gameObject, _EffectLevelUpProgressBar);
						if (null != _Rank)
						{
							if (_Rank.Text != rankAfter.name)
								_Rank.Text = rankAfter.name;
						}
						// The reward animation runs _timeBeforeRewardAnimation seconds later,
						// separately from the coroutine's steps.
						Invoke("AnimateReward", _timeBeforeRewardAnimation);
						_animateState = EAnimationStates.CELEBRATING_LEVEL_UP;
						_timeAtAnimateStart = Time.time;
					}
				}
				else if (_animateState == EAnimationStates.COUNTING_TO_FINAL_POSITION)
				{
					_currentProgressBarVal = Mathf.SmoothStep(_currentProgressBarVal, _desiredProgressBarVal, timeElapsedNormalized);
					// The >= test also ends the count at once when the bar already starts at or
					// past the target.
					if (_currentProgressBarVal >= _desiredProgressBarVal || Mathf.Approximately(_currentProgressBarVal, _desiredProgressBarVal))
					{
						_currentProgressBarVal = _desiredProgressBarVal;
						_animateState = EAnimationStates.FINISHED_ANIMATING;
					}
				}
				
				if (null != _ProgressBar)
					_ProgressBar.Value = _currentProgressBarVal;
			}
			// Uses scaled time, like Time.time above, so a time scale of 0 holds the animation in
			// place.
			yield return new WaitForSeconds(0.0333f);
		}
		_animateProgressActive = false;
	}
	
	private void AnimateReward()
	{
		if (null != _Reward)
		{
			// Plays the default clip of an Animation on the reward label, if it has one.
			Animation anim = _Reward.GetComponent<Animation>();
			if (null != anim)
			{
				anim.Play();
			}
		}
	}
}
