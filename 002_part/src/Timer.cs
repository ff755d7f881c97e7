/// <summary>
/// Counts down from its length as Update is given time. Elapsed once the whole length has passed;
/// running until then.
/// </summary>
public class Timer
{
	private float m_Length;
	private float m_Elapsed;

	/// <summary>
	/// A timer made elapsed waits for Reset before it counts again.
	/// </summary>
	public Timer(float Length, bool StartElapsed)
	{
		m_Length = Length;
		m_Elapsed = StartElapsed ? Length : 0.0f;
	}

	public void Update(float DeltaTime)
	{
		m_Elapsed += DeltaTime;
		if (m_Elapsed > m_Length)
			m_Elapsed = m_Length;
	}

	public void Reset()
	{
		m_Elapsed = 0.0f;
	}

	public void Elapse()
	{
		m_Elapsed = m_Length;
	}

	public bool GetIsElapsed()
	{
		return m_Elapsed >= m_Length;
	}

	public bool GetIsRunning()
	{
		return !GetIsElapsed();
	}

	public float GetElapsed()
	{
		return m_Elapsed;
	}

	public float GetRemaining()
	{
		return m_Length - m_Elapsed;
	}

	/// <summary>
	/// Keeps the length and moves the elapsed time so that this much is left.
	/// </summary>
	public void SetRemaining(float Remaining)
	{
		m_Elapsed = m_Length - Remaining;
	}

	public float GetLength()
	{
		return m_Length;
	}
}
