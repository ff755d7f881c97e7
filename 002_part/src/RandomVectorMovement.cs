/*
 * Pushes a rigidbody along ForceVector at a speed drawn once between MinSpeed and MaxSpeed, but
 * only while its x is below 25 and its z is below OnScreenPositionToStartAnimation. With
 * BounceOnEdge set, straying more than BounceXDistance from the starting x reverses ForceVector
 * and kicks the body the other way.
 */
using UnityEngine;
using System.Collections;

public class RandomVectorMovement : MonoBehaviour {

	public float MinSpeed = 1;
	public float MaxSpeed = 10;
	public bool BounceOnEdge = false;
	public float BounceXDistance = 15;
	private float RandomSpeed;
	
	private Vector3 WorldPosition = Vector3.zero;
	public float OnScreenPositionToStartAnimation = 25;
	float StartingXpos;
	float DistanceXThatChunksAreOffscreen = 25;
	float CurrentXOffsetFromStart;
	
	public Vector3 ForceVector = Vector3.forward;
	
	void OnEnable()
	{	
		StartCoroutine(UpdateInitial());
	}
	
	IEnumerator UpdateInitial()
	{
		// Speed and start are sampled one frame after enabling; until then RandomSpeed stays zero
		// on first use, so FixedUpdate adds no force.
		yield return null;
		RandomSpeed = Random.Range(MinSpeed, MaxSpeed);
		WorldPosition = transform.position;
		StartingXpos = WorldPosition.x;
	}
	
	
	void FixedUpdate()
	{
		WorldPosition = transform.position;
		if(BounceOnEdge)
		{
			CurrentXOffsetFromStart = WorldPosition.x - StartingXpos;
			
			if(CurrentXOffsetFromStart > BounceXDistance || CurrentXOffsetFromStart < BounceXDistance * -1)
			{
				// The flipped vector is kept, so the steady push further down reverses as well.
				ForceVector *= -1;
				if(rigidbody != null)
					rigidbody.AddForce(ForceVector * RandomSpeed, ForceMode.VelocityChange);
			}
			
		}
		
		if(WorldPosition.x < DistanceXThatChunksAreOffscreen && OnScreenPositionToStartAnimation > WorldPosition.z)
		{
			if(rigidbody != null)
				rigidbody.AddForce(ForceVector * RandomSpeed);
		}
	}
}
