/*
 * Shows a numeric value on the required SpriteText and plays increase or decrease effects when the
 * value changes, throttled by a short timer. With m_HideWhenStatic set, the text starts hidden.
 * Each change or mouse hover shows it at full alpha and restarts a static timer. When that runs
 * out, a fade timer scales alpha to zero and hides the text again. Set records the new value and
 * maximum, picks the direction, then refreshes the display. Subclasses override UpdateDisplay and
 * UpdateDisplayText to change what is shown.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteText))]
public class UIGaugeNumber : MonoBehaviour
{
	public float m_Value;
	public float m_MaxValue;
	
	public string           m_FormatString	= "F1";
	public bool				m_HideWhenStatic = false;
	public float			m_StaticTimeThreshold = 1.0f;
	public float			m_StaticFadeTime = 1.0f;
	public float            m_EffectSpazTime = 0.1f;
	public BasicEffect      m_IncreaseEffect;
	public BasicEffect      m_DecreaseEffect;
	
	
	protected SpriteText	m_SpriteText;
	private float			m_SpriteTextNativeAlpha;
	
	private Timer			m_StaticTimer;
	private Timer			m_StaticFadeTimer;
	private Timer           m_EffectSpazTimer;
	
	
	public virtual void Awake()
	{
		m_SpriteText				= gameObject.GetComponent<SpriteText>();
		m_SpriteTextNativeAlpha		= m_SpriteText.color.a;
		
		// The durations are clamped to a small positive minimum so the fade ratio in
		// UpdateHideWhenStatic never divides by zero.
		m_StaticTimeThreshold		= Mathf.Max( m_StaticTimeThreshold, 0.0001f );
		m_StaticFadeTime			= Mathf.Max( m_StaticFadeTime,      0.0001f  );
		if( m_HideWhenStatic )
		{
			// These timers exist only when hiding is enabled, and every method that uses them
			// checks m_HideWhenStatic first.
			m_StaticTimer			= new Timer( m_StaticTimeThreshold, true );
			m_StaticFadeTimer		= new Timer( m_StaticFadeTime, true );
			Hide( true );
			SetSpriteTextAlphaScalar( 0.0f );
		}
		
		m_EffectSpazTime            = Mathf.Max( m_EffectSpazTime, 0.0001f );
		m_EffectSpazTimer           = new Timer( m_EffectSpazTime, true );
	}
	
	public virtual void Start()
	{
		UpdateDisplay();
	}
	
	public virtual void Update()
	{
		CheckForMouseOver();
		UpdateHideWhenStatic();
		UpdateEffectSpazTimer();
	}
	
	public virtual void SetValue( float Value, float Total )
	{
		Set( Value, Total );
	}
	
	/// <summary>
	/// Keeps the current maximum, so only the value can change.
	/// </summary>
	public virtual void SetValue( int Value )
	{
		Set( Value, m_MaxValue );
	}
	
	public virtual void Hide( bool Hide )
	{
		m_SpriteText.Hide( Hide );
	}
	
	protected virtual void UpdateDisplay()
	{
		UpdateDisplayText();
	}
	
	protected virtual void UpdateDisplayText()
	{
		m_SpriteText.Text = m_Value.ToString( m_FormatString );
	}
	
	private void SetSpriteTextAlphaScalar( float AlphaScalar )
	{
		Color spriteTextColor			= m_SpriteText.color;
		// Alpha is scaled from the alpha captured in Awake, so 0.5 gives half the original opacity
		// rather than half of the current one.
		spriteTextColor.a				= m_SpriteTextNativeAlpha * AlphaScalar;
		
		m_SpriteText.SetColor( spriteTextColor );
	}
	
	private void UpdateHideWhenStatic()
	{
		if( m_HideWhenStatic )
		{
			// wait for the static period to finish...
			if( !m_StaticTimer.GetIsElapsed() )
			{
				m_StaticTimer.Update( Time.deltaTime );
				if( m_StaticTimer.GetIsElapsed() )
				{
					// The fade starts in the same frame the static period ends.
					m_StaticFadeTimer.Reset();
				}
			}
			
			// begin fading out...
			if( !m_StaticFadeTimer.GetIsElapsed() )
			{
				m_StaticFadeTimer.Update( Time.deltaTime );
				
				// set color alpha of the sprite text, because the alpha of attached material is not controllable atm.
				SetSpriteTextAlphaScalar( m_StaticFadeTimer.GetRemaining() / m_StaticFadeTimer.GetLength() );
				if( m_StaticFadeTimer.GetIsElapsed() )
				{
					Hide( true );
				}
			}
		}
	}
	
	private void UpdateEffectSpazTimer()
	{
		if( null != m_EffectSpazTimer )
		{
			m_EffectSpazTimer.Update( Time.deltaTime );
		}
	}
	
	private void ShowIfHideWhenStatic()
	{
		if( m_HideWhenStatic )
		{
			m_StaticTimer.Reset();
			// Elapsing the fade timer stops any fade in progress, so it cannot keep lowering alpha
			// after the text is shown again.
			m_StaticFadeTimer.Elapse();
			Hide( false );
			SetSpriteTextAlphaScalar( 1.0f );
		}
	}
	
	private void OnChanged()
	{
		ShowIfHideWhenStatic();
		UpdateDisplay();
	}
	
	protected void OnValueIncreased()
	{
		// Effects play at most once per m_EffectSpazTime. Changes inside that window still update
		// the text but play no effect.
		if( m_EffectSpazTimer.GetIsElapsed() )
		{
			BasicEffect.PlayEffect( gameObject, m_IncreaseEffect );
			m_EffectSpazTimer.Reset();
		}
	}
	
	protected void OnValueDecreased()
	{
		if( m_EffectSpazTimer.GetIsElapsed() )
		{
			BasicEffect.PlayEffect( gameObject, m_DecreaseEffect );
			m_EffectSpazTimer.Reset();
		}
	}
	
	protected void Set( float NewValue, float NewMaxValue )
	{
		bool IsFloatChanged		= !Utilities.AreFloatsEqual( NewValue, m_Value );
		bool IsMaxFloatChanged	= !Utilities.AreFloatsEqual( NewMaxValue, m_MaxValue );
		bool bValueChanged		= IsFloatChanged || IsMaxFloatChanged;
		float PreviousValue		= m_Value;
		
		m_Value					= NewValue;
		m_MaxValue				= NewMaxValue;
		
		if( IsFloatChanged )
		{
			// Any change that is not an increase counts as a decrease.
			if (m_Value > PreviousValue)
			{
				OnValueIncreased();
			}
			else 
			{
				OnValueDecreased();
			}
		}
		
		// A change to the maximum alone re-shows and refreshes the gauge but plays no effect.
		if( bValueChanged )
		{			
			OnChanged();
		}
	}
	
	private void CheckForMouseOver()
	{
		// Only applies when hiding is enabled. A ray from the text's camera through the mouse that
		// hits this object's collider keeps the gauge visible.
		if( m_HideWhenStatic && null != collider && null != m_SpriteText.RenderCamera )
		{
			Ray ray			= m_SpriteText.RenderCamera.ScreenPointToRay( Input.mousePosition );
			RaycastHit hitInfo;
			if( collider.Raycast( ray, out hitInfo, Mathf.Infinity ) )
			{
				ShowIfHideWhenStatic();
			}
		}
	}
}
