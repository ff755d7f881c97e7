using UnityEngine;

/// <summary>
/// The device tilt in the frame of the screen, as last read. The game runs in landscape, so the
/// device's long side is the screen's x: screen x is the device's -y and screen y its x.
/// PlayerController calls OnUpdate and then reads Acceleration; Tilt_Calibrate never calls
/// OnUpdate, so Acceleration reads the tilt itself when OnUpdate has not run this frame.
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
		Vector3 Device = Input.acceleration;
		s_Acceleration = new Vector3(-Device.y, Device.x, Device.z);
		s_ReadFrame = Time.frameCount;
	}
}
