/*
 * Gives the rigidbody a random start velocity in the x–y plane and a random spin about z, each up
 * to half its range either side of zero.
 */
using UnityEngine;

public class Drifter : MonoBehaviour {
	
	public float initVelocityRange = 10.0f;
	
	public float initAngularVelocityRange = 5.0f;
	
	void Start () {
		rigidbody.velocity = new Vector3(Random.Range(-initVelocityRange*.5f, initVelocityRange*.5f), Random.Range(-initVelocityRange*.5f, initVelocityRange*.5f), 0);
		
		rigidbody.angularVelocity = new Vector3(0,0,Random.Range(-initAngularVelocityRange*.5f, initAngularVelocityRange*.5f));
	}
	
	void Update () {
	
	}
}
