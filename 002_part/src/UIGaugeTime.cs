/*
 * Extends the number gauge to show time from a Timer. RefreshValueFromTimer copies the remaining
 * time and length into the value and maximum. It plays countdown and callout effects as thresholds
 * are crossed, and plays the elapse effect when the timer is missing or stopped. The display adds
 * an optional circular cutoff on the material and formats whole seconds as a single unit in
 * cooldown mode, or as minutes:seconds otherwise. The value is written directly rather than
 * through Set, so the base class's change effects and show-on-change logic do not run here.
 */
using UnityEngine;
using System;

public class UIGaugeTime : UIGaugeNumber
{
	[Serializable]
	public class TimerCallout
	{
		public float m_Time;
		
		public BasicEffect m_CalloutEffect;
	}
	
	public bool		m_CircularGraphicalTimer;
	public BasicEffect m_CountdownEffect;
	public BasicEffect	m_ElapseEffect;
	public bool m_CooldownMode			= true;
	public bool m_ShowText				= true;
	
	public TimerCallout[] m_TimerCallouts;
	
	protected Timer		m_Timer;
	public float		m_MinimumTimerToDisplay = 1.0f;
	public float		m_CountdownStartsAt = 5.0f;
	
	private UIButton	m_UIButton;
	
	public override void Awake ()
	{
		m_UIButton				= GetComponent< UIButton >();
		// The text code passes integer TimeSpan parts, so D2 pads them to two digits. For example,
		// 7 seconds shows as :07.
		m_FormatString			= "D2";
		base.Awake();
	}
	
	public override void Start ()
	{
		base.Start();
	}
	
	public virtual void SetTimer( Timer ValueTimer )
	{
		if( m_Timer != ValueTimer ) {
			m_Timer				= ValueTimer;
		}
	}
	
	public virtual void RefreshValueFromTimer()
	{
		// is the timer valid and running?
		if( null != m_Timer && m_Timer.GetIsRunning() ) {
			float oldValue		= m_Value;
			m_Value				= m_Timer.GetRemaining();
			m_MaxValue			= m_Timer.GetLength();
			
			if( null != m_UIButton ) {
				m_UIButton.Hide( false );
			}
			// Check for times left.
			if (m_Value <= m_CountdownStartsAt)
			{
				// Inside the countdown window, this plays each time the value drops past a whole
				// second. For example, going from 4.2 to 3.9 plays because 3.9 < floor(4.2) = 4,
				// while going from 4.2 to 4.05 does not. It also plays whenever the value rises.
				if (oldValue < m_Value || m_Value < Mathf.Floor(oldValue))
				{
					BasicEffect.PlayEffect( gameObject, m_CountdownEffect );
				}
			}
			
			if (m_TimerCallouts != null)
			{
				// Check Timer Callouts.
				foreach (TimerCallout timerCallout in m_TimerCallouts)
				{
					// A callout fires only on the refresh where the value drops from at or above
					// its time to below it.
					if (m_Value < oldValue && m_Value < timerCallout.m_Time && oldValue >= timerCallout.m_Time)
					{
						BasicEffect.PlayEffect( gameObject, timerCallout.m_CalloutEffect );
					}
				}
			}
		}
		else {
			m_Value				= 0.0f;
			m_MaxValue			= 0.0f;
			
			if( null != m_UIButton ) {
				m_UIButton.Hide( true );
			}
			
			// Plays on every refresh while the timer is absent or not running.
			BasicEffect.PlayEffect( gameObject, m_ElapseEffect );
		}
		UpdateDisplay();
	}
	
	protected override void UpdateDisplay()
	{
		UpdateDisplayGraphics();
		UpdateDisplayText();
	}
	
	protected virtual void UpdateDisplayGraphics()
	{
		if( m_CircularGraphicalTimer ) {
			// The cutoff is 0 at full time and 1 at zero. For example, 30 of 60 remaining gives
			// 0.5.
			float Cutoff	= Mathf.InverseLerp( m_MaxValue, 0.0f, m_Value );
			renderer.material.SetFloat( "_Cutoff", Cutoff );
			
			UIButton Button = GetComponent< UIButton >();
			if( null != Button ) {
				if( m_Value < 0.1f || m_MaxValue < m_MinimumTimerToDisplay ) {
					Button.Hide( true );
				} else {
					Button.Hide( false );
				}
			}
		}
	}
	
	protected override void UpdateDisplayText()
	{
		if( m_ShowText && null != m_SpriteText )
		{
			// Rounds up, so 0.2 s left still shows :01, and only a value of zero or less hides the
			// text.
			int Duration		= Mathf.CeilToInt( m_Value );
			TimeSpan timeSpan	= new TimeSpan( 0, 0, Duration );
			
			if( Duration > 0 )
			{
				m_SpriteText.Hide( false );
				if( m_CooldownMode )
				{
					// Shows only the largest unit. For example, 90 s gives 01m, 3700 s gives 01h
					// and 100000 s gives 1d.
					if( timeSpan.Minutes <= 0 ) {
						m_SpriteText.Text = string.Format( ":{0:" + m_FormatString + "}", timeSpan.Seconds );
					} else if( timeSpan.Hours <= 0 ) {
						m_SpriteText.Text = string.Format( "{0:" + m_FormatString + "}m", timeSpan.Minutes );
					} else if( timeSpan.Days <= 0 ) {
						m_SpriteText.Text = string.Format( "{0:" + m_FormatString + "}h", timeSpan.Hours );
					} else {
						m_SpriteText.Text = string.Format( "{0}d", timeSpan.Days );
					}
				}
				else
				{
					m_SpriteText.Text = string.Format( "{0:" + m_FormatString + "}:{1:" + m_FormatString + "}", timeSpan.Minutes, timeSpan.Seconds );
				}
			}
			else
			{
				m_SpriteText.Hide( true );
			}
		}
	}
}
