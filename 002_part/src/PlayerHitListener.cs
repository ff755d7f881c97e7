/*
 * Ends a run when the player hits a tree, dynamite or a HitGroup. Each hit starts DoPlayerDeath,
 * which pauses the world, sends the player back toward the start, and either plays a crash clip or
 * hides the renderers. After the clip length, or 2 seconds, it broadcasts GameOver with distance
 * and nuts. Goals completed during the run are queued by OnGoalComplete and shown one per button
 * press. Once the queue is empty, an interstitial ad is requested, and the end-of-round panel
 * comes in when the ad completes or when none is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Push-a-Nut/Player/Player Hit Listener")]
public class PlayerHitListener : MonoBehaviour
{
	/// <summary>
	/// Clip names are looked up on a child Animation; an empty name skips the clip and hides the
	/// player instead.
	/// </summary>
	public	string		m_TreeCrashAnimation = "Tree Crash";
	public	string		m_DynamiteCrashAnimation = string.Empty;
	public	string		m_OwlCrashAnimation = string.Empty;
	public	BasicEffect m_EffectTreeCollide;
	public	BasicEffect m_EffectDynamiteCollide;
	public	BasicEffect m_EffectOwlCollide;
	
	private	int			_treesHit = 0;
	private	int			_dynamiteHit = 0;
	private	int			_owlHit = 0;
	/// <summary>
	/// True while an ad request is pending, so ShowInterstitialAd cannot start a second one.
	/// </summary>
	private bool 		_showingAd = false;
	
	/// <summary>
	/// Holds the data of one GoalComplete message until its panel is shown.
	/// </summary>
	private class SCompletedGoal
	{
		public int id;
		public int scoreBeforeComplete;
		public int scoreAfterComplete;
	}
	
	private Queue<SCompletedGoal> m_CompletedGoals = new Queue<SCompletedGoal>();
	
	void OnEnable()
	{
		// Goals queued before this enable are dropped so they are not shown after this run.
		m_CompletedGoals.Clear();
		
		Messenger.AddListener(gameObject, "HitTree", OnHitTree);
		Messenger.AddListener(gameObject, "HitDynamite", OnHitDynamite);
		Messenger<string>.AddListener(gameObject, "HitGroup", OnHitOwl);
		Messenger<int, int, int>.AddListener(gameObject, "GoalComplete", OnGoalComplete);
		Messenger.AddListener(gameObject, "GoalCompleteButtonPressed", OnGoalCompleteButtonPressed);
		Messenger.AddListener(gameObject, "InterstitialAdComplete", OnInterstitialAdComplete);
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener(gameObject, "HitTree", OnHitTree);
		Messenger.RemoveListener(gameObject, "HitDynamite", OnHitDynamite);
		Messenger<string>.RemoveListener(gameObject, "HitGroup", OnHitOwl);
		Messenger<int, int, int>.RemoveListener(gameObject, "GoalComplete", OnGoalComplete);
		Messenger.RemoveListener(gameObject, "GoalCompleteButtonPressed", OnGoalCompleteButtonPressed);
		Messenger.RemoveListener(gameObject, "InterstitialAdComplete", OnInterstitialAdComplete);
	}
	
	void OnHitTree()
	{
		_treesHit++;
		
		StartCoroutine (DoPlayerDeath(m_TreeCrashAnimation, m_EffectTreeCollide));
	}
	
	void OnHitDynamite()
	{
		_dynamiteHit++;
		
		StartCoroutine (DoPlayerDeath (m_DynamiteCrashAnimation, m_EffectDynamiteCollide));
	}
	
	/// <summary>
	/// The group name is ignored, and every HitGroup message is handled as an owl hit.
	/// </summary>
	void OnHitOwl(ref string collideGroup)
	{
		_owlHit++;

		StartCoroutine (DoPlayerDeath (m_OwlCrashAnimation, m_EffectOwlCollide));
	}
	
	void OnGoalComplete(ref int GoalID, ref int ScoreBeforeGoal, ref int ScoreAfterGoal)
	{
		SCompletedGoal goal = new SCompletedGoal();
		goal.id = GoalID;
		goal.scoreBeforeComplete = ScoreBeforeGoal;
		goal.scoreAfterComplete = ScoreAfterGoal;
		
		m_CompletedGoals.Enqueue(goal);
	}
	
	void OnGoalCompleteButtonPressed()
	{
		StartCoroutine(HandleNextGoal());
	}
	
	/// <summary>
	/// Clears the pending flag so a later round can request an ad again.
	/// </summary>
	protected void OnInterstitialAdComplete()
	{
		_showingAd = false;
		
		BringInEndOfRoundPanel();
	}
	
	/// <summary>
	/// For example, a 1.5 second crash clip sets the wait to 1.5 seconds and keeps the player
	/// visible, while a missing clip keeps the 2 second wait and hides every child renderer.
	/// </summary>
	IEnumerator DoPlayerDeath(string animation, BasicEffect effect)
	{
		bool pause = true;
		Messenger<bool>.BroadcastToAllListeners("PauseWorld", ref pause);
		Messenger.BroadcastToAllListeners("DeactivateMagnet");
		
		// Nothing else is hit on the way back to the start, so the run ends once.
		collider.enabled = false;
		
		float floatTime = 0.6f;
		Messenger<float>.BroadcastToAllListeners("MoveToStart", ref floatTime);
		
		Messenger.Broadcast(gameObject, "StopAllEffects");

		float delayGameOver = 2.0f;
		bool hidePlayer = true;

		// Check animation
		Animation _animation = gameObject.GetComponentInChildren<Animation>();
		if (null != _animation && animation != null && animation.Length > 0)
		{
			AnimationState animCrash = _animation[animation];
			if (null != animCrash)
			{
				// The wait matches the clip, so GameOver follows the end of the crash animation.
				delayGameOver = animCrash.length;
				_animation.Play(animCrash.name);
				hidePlayer = false;
			}
		}
		
		if (hidePlayer)
		{
			// Player is hidden because no animation
			Renderer[] _renderers = gameObject.GetComponentsInChildren <Renderer> ();
			foreach (Renderer _renderer in _renderers)
			{
				_renderer.enabled = false;
			}
		}
		
		// Check for effect
		if (null != effect)
		{
			BasicEffect.PlayEffect(gameObject, effect);
		}

		// On interstitial ad also hide the game object
		Messenger.BroadcastToAllListeners("HideOnInterstitialAd");

		yield return new WaitForSeconds(delayGameOver);
		
		float DistanceTraveled = 0.0f;
		// Distance and nuts are gathered by ref after the wait and stay at 0 if no listener sets
		// them.
		Messenger<float>.BroadcastToAllListeners("GetDistanceTraveled", ref DistanceTraveled);
		
		int NutsGrabbed = 0;
		Messenger<int>.BroadcastToAllListeners("GetNutsGrabbed", ref NutsGrabbed);
		
		Messenger<float, int>.BroadcastToAllListeners("GameOver", ref DistanceTraveled, ref NutsGrabbed);
		
		// The first queued goal brings in the goal panel and is sent with waitForPanel true; later
		// goals come from HandleNextGoal with false.
		if(m_CompletedGoals.Count > 0)
		{
			BringInGoalCompletePanel();
			
			SCompletedGoal goal = m_CompletedGoals.Dequeue();
			bool waitForPanel = true;
			Messenger<int, int, int, bool>.BroadcastToAllListeners("ShowGoalComplete", ref goal.id, ref goal.scoreBeforeComplete, ref goal.scoreAfterComplete, ref waitForPanel);
		}
		else
			ShowInterstitialAd();
	}
	
	private UIPanelManager GetMainPanelManager()
	{
		// Looks the manager up by object name on every call; if the object or component is missing
		// it returns null, and the callers then do nothing.
		GameObject panelObject = GameObject.Find("Panel-Manager");
		if (null != panelObject)
		{
			UIPanelManager panelManager = panelObject.GetComponent <UIPanelManager> ();
			if (null != panelManager)
			{
				return panelManager;
			}
		}
		return null;
	}
	
	// Show interstitial ad
	private void ShowInterstitialAd()
	{
		if(false == _showingAd)
		{
			_showingAd = true;
			// A false result means no ad is shown, so the end-of-round panel comes in at once
			// instead of waiting for InterstitialAdComplete.
			bool showInterstitial = Messenger.BroadcastToAllListeners("ShowInterstitialAd");
			if(false == showInterstitial)
			{
				_showingAd = false;
				BringInEndOfRoundPanel();
			}
		}
	}
	
	void BringInEndOfRoundPanel()
	{
		UIPanelManager panelManager = GetMainPanelManager();
		if (null != panelManager)
		{
			panelManager.BringIn("End-of-Round-Panel");
		}
	}
	
	void BringInGoalCompletePanel()
	{
		UIPanelManager panelManager = GetMainPanelManager();
		if (null != panelManager)
		{
			panelManager.BringIn("Goal-Complete-Panel");
		}	
	}
	
	IEnumerator HandleNextGoal()
	{
		// Waits one frame before taking the next goal from the queue.
		yield return null;
		
		if(m_CompletedGoals.Count > 0)
		{
			SCompletedGoal goal = m_CompletedGoals.Dequeue();
			
			bool waitForPanel = false;
			
			Messenger<int, int, int, bool>.BroadcastToAllListeners("ShowGoalComplete", ref goal.id, ref goal.scoreBeforeComplete, ref goal.scoreAfterComplete, ref waitForPanel);
		}

		else
			ShowInterstitialAd();
	}
}
