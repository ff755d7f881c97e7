/*
 * Shows the running score on this object's SpriteText and queues bonus and achievement pop-ups,
 * showing them one at a time on their own panels. Each queue has a showing flag, so a new entry is
 * shown at once only when its panel is idle. GoAway and GoAwayAchievement dismiss the panel after
 * its bring-in transition time and schedule the next show. Score and restart listeners are
 * registered from Awake to OnDestroy, while bonus and achievement listeners are active only while
 * the object is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreListener : MonoBehaviour
{
	public BasicEffect m_Effect;
	public UIPanel m_BonusPanel;
	private SpriteText m_BonusText;
	private SpriteText m_ScoreText;
	private float m_TransitionDelay;
	
	public UIPanel m_AchievementPanel;
	private SpriteText m_AchievementText;
	private float m_AchievementTransitionDelay;
	
	public string m_Preface = "Score: ";

	private struct SBonusDisplay
	{
		public int score;
		public string name;
		
		public SBonusDisplay( int Score, string Name )
		{
			score = Score;
			name = Name;
		}
	}
	
	private List<SBonusDisplay> m_Bonuses = new List<SBonusDisplay>();
	private List<SBonusDisplay> m_Achievements = new List<SBonusDisplay>();
	private bool m_ShowingBonus;
	private bool m_ShowingAchievement;
	
	#region Event Handling
	
	// Use this for initialization
	void Awake()
	{
		m_ScoreText = GetComponent< SpriteText >();
		if( null != m_BonusPanel )
		{
			m_BonusText = m_BonusPanel.gameObject.GetComponentInChildren< SpriteText >();
			// The pop-up stays up for the duration of the panel's first bring-in animation before
			// GoAway dismisses it.
			m_TransitionDelay = m_BonusPanel.GetTransition( UIPanelManager.SHOW_MODE.BringInForward ).animParams[ 0 ].duration;
		}
		
		if( null != m_AchievementPanel )
		{
			m_AchievementText = m_AchievementPanel.gameObject.GetComponentInChildren< SpriteText >();
			m_AchievementTransitionDelay = m_AchievementPanel.GetTransition( UIPanelManager.SHOW_MODE.BringInForward ).animParams[ 0 ].duration;
		}
		
		// Registered in Awake rather than OnEnable, so score updates and restarts still reach a
		// disabled object.
		Messenger< int >.AddListener( gameObject, "CurrentScore", OnScore );
		Messenger.AddListener( gameObject, "Restart", OnRestart );
	}

	void OnEnable()
	{
		Messenger<int, string>.AddListener( gameObject, "AddBonus", OnAddBonus );
		Messenger<string>.AddListener( gameObject, "ShowAchievement", OnAddAchievement );
	}
	
	void OnDisable()
	{
		Messenger<int, string>.RemoveListener( gameObject, "AddBonus", OnAddBonus );
		Messenger<string>.RemoveListener( gameObject, "ShowAchievement", OnAddAchievement );
	}
	
	void OnDestroy()
	{
		Messenger< int >.RemoveListener( gameObject, "CurrentScore", OnScore );
		Messenger.RemoveListener( gameObject, "Restart", OnRestart );
	}
	
	void OnRestart()
	{
		// Only pending bonuses are dropped; queued achievements stay.
		m_Bonuses.Clear();
	}
	
	void OnScore( ref int Score )
	{
		// With the default preface, a score of 120 shows as "Score: 120".
		m_ScoreText.Text = m_Preface + Score;
		if( null != m_Effect )
		{
			BasicEffect.PlayEffect( gameObject, m_Effect );
		}
	}

	void ShowNextBonus()
	{
		if( !m_ShowingBonus && m_Bonuses.Count > 0)
		{
			m_ShowingBonus = true;
			if( null != m_BonusPanel )
			{
				SBonusDisplay bonusDisplay = m_Bonuses[0];
				// A bonus named Combo worth 50 reads "Combo! +50".
				m_BonusText.Text = bonusDisplay.name + "! +" + bonusDisplay.score;
				m_BonusPanel.BringIn();
				// Invoke looks the method up by name, so this string must match GoAway if that
				// method is renamed.
				Invoke( "GoAway", m_TransitionDelay );
				m_Bonuses.RemoveAt( 0 );
			}
		}
	}
	
	void ShowNextAchievement()
	{
		if( !m_ShowingAchievement && m_Achievements.Count > 0)
		{
			m_ShowingAchievement = true;
			if( null != m_AchievementPanel )
			{
				SBonusDisplay bonusDisplay = m_Achievements[0];
				m_AchievementText.Text = bonusDisplay.name;
				m_AchievementPanel.BringIn();
				Invoke( "GoAwayAchievement", m_AchievementTransitionDelay );
				m_Achievements.RemoveAt( 0 );
			}
		}
	}
	
	void OnAddBonus( ref int Score, ref string Name )
	{
		// Entries with an empty name are ignored and never queued.
		if( Name.Length > 0 )
		{
			m_Bonuses.Add( new SBonusDisplay( Score, Name ) );
			ShowNextBonus();
		}
	}
	
	void OnAddAchievement( ref string Name )
	{
		if( Name.Length > 0 )
		{
			m_Achievements.Add( new SBonusDisplay( 0, Name ) );
			ShowNextAchievement();
		}
	}
	
	void GoAway()
	{
		m_BonusPanel.Dismiss();
		m_ShowingBonus = false;
		// The short delay lets the dismissal start before the next queued bonus, if any, is
		// brought in.
		Invoke( "ShowNextBonus", 0.01f );
	}
	
	void GoAwayAchievement()
	{
		m_AchievementPanel.Dismiss();
		m_ShowingAchievement = false;
		Invoke( "ShowNextAchievement", 0.01f );
	}
	
	#endregion // Event Handling
	
}
