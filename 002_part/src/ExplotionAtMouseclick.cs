/*
 * On each left-click, pushes every rigidbody found at Start away from the world point one unit in
 * front of the camera under the cursor; bodies created later are not pushed.
 */
using UnityEngine;

public class ExplotionAtMouseclick : MonoBehaviour
{
	Rigidbody[] rigidbodies;
	
	public float force;
	
	public float radius;
	
	void Start ()
	{
		rigidbodies = FindObjectsOfType(typeof(Rigidbody)) as Rigidbody[];
	}
	
	void Update ()
	{
		if(Input.GetMouseButtonDown(0))
		{
			Vector3 explosionPos = Input.mousePosition;
			
			explosionPos.z = 1.0f;
			
			Vector3 worldExplosionPos = Camera.main.ScreenToWorldPoint(explosionPos);
			
			foreach (Rigidbody r in rigidbodies)
			{
				r.AddExplosionForce(force,worldExplosionPos,radius);
			}
		}
	}
}
