using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Part 001's tilt calibration test: two readouts, the Calibrate and Drop New Ball buttons
	/// (OnGUI), and the ball prefab they drop.
	/// </summary>
	static void BuildTiltCalibrate()
	{
		GameObject TiltCamera = Make("Main Camera", null);
		TiltCamera.tag = "MainCamera";
		TiltCamera.AddComponent<Camera>();

		GameObject Ball = Art(Engine.Prefab("TestBall"));
		Ball.AddComponent<Rigidbody>();
		Box(Ball, Vector3.one);

		Tilt_Calibrate Calibrate = Make<Tilt_Calibrate>("Tilt_Calibrate", null);
		Calibrate.Text1 = Make<GUIText>("Internal Tilt", null);
		Calibrate.Text2 = Make<GUIText>("Calibrated Tilt", null);
		Calibrate.TestBall = Ball;
	}
}
