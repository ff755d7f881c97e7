using UnityEngine;

/// <summary>
/// The device tilt from Input, as last read. PlayerController calls OnUpdate and then reads
/// Acceleration; Tilt_Calibrate never calls OnUpdate, so Acceleration reads the tilt itself when
/// OnUpdate has not run this frame.
/// </summary>
public class AccelerationHelper
{
	private static Vector3 s_Acceleration;
	private static int s_ReadFrame = -1;

	public static Vector3 Acceleration
	{
		get
		{
			if (s_ReadFrame != Time.frameCount)
				OnUpdate();
			return s_Acceleration;
		}
	}

	public static void OnUpdate()
	{
		s_Acceleration = Input.acceleration;
		s_ReadFrame = Time.frameCount;
	}
}
