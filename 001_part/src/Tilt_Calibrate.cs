using UnityEngine;
[System.Serializable]

public class Tilt_Calibrate : MonoBehaviour
{

 /// <summary>
 /// Starts as identity, so FixAcceleration returns readings unchanged until Calibrate is pressed.
 /// </summary>
 public Matrix4x4 calibrationMatrix = Matrix4x4.identity;
 	public static Vector3 CalibratedAccel;

//(Testing:)
 public float Internal_Tilt_Y;
 public float Calibrated_Tilt_Y;
 public GUIText Text1;
 public GUIText Text2;
 public GameObject TestBall;

 public AccelerationHelper acc;

public void FixedUpdate()
	{
			Vector3 uncalibratedAccel = AccelerationHelper.Acceleration;
			// The raw and calibrated Y values are shown side by side, rounded to two decimals.
			Vector3 calibratedAccel = FixAcceleration (uncalibratedAccel);
			Internal_Tilt_Y = AccelerationHelper.Acceleration.y;
			Text1.text = Internal_Tilt_Y.ToString ("f2");
			Text2.text = calibratedAccel.y.ToString ("f2");

	}

	public void OnGUI ()
	{
		if (GUI.Button (new Rect (350, 20, 100, 50), "Calibrate")) {
			CalibrateAccelerometer ();
		}

		if (GUI.Button (new Rect (350, 80, 100, 50), "Drop New Ball")) {
			Instantiate (TestBall, new Vector3 (0, 5, 0), Quaternion.identity);
		}
	}

    public void CalibrateAccelerometer()
    {
    Vector3 v = AccelerationHelper.Acceleration;
    // The rotation takes (0,0,-1) onto the current reading. Its inverse sends that reading back to
    // (0,0,-1). For example, a reading of (0,-1,0) at calibration later yields (0,0,-1).
    Quaternion q = Quaternion.FromToRotation(new Vector3(0,0,-1), v);
    Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, q, Vector3.one);
    // Rotation keeps length, so only direction changes.
    calibrationMatrix = matrix.inverse;
    }

    public Vector3 FixAcceleration(Vector3 accelerator)
    {
        return calibrationMatrix.MultiplyVector(accelerator);
    }
}
