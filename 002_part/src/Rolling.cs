using UnityEngine;

public class Rolling : MonoBehaviour
{
	public float moveForce;
	public float gravity;
	public Prop prop;
	
	void Start ()
	{
		prop = GetComponent(typeof(Prop)) as Prop;
	}
	
	void FixedUpdate ()
	{
		// Torque shrinks as horizontal speed grows; the .1 keeps it finite at rest.
		if(prop.activeProp)
		{
			
			//Add constant downward force for gliding in one direction
			rigidbody.AddForce(gravity*Vector3.down*Time.fixedDeltaTime);
			
			//Move Forward
			rigidbody.AddTorque(new Vector3(0.0f,0.0f, moveForce*Time.fixedDeltaTime/(Mathf.Abs(rigidbody.velocity.x)+.1f)));
		}
		
	}
	
	void Update()
	{
	}
}
