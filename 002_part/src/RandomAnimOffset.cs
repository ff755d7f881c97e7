/*
 * Makes copies of one animation play out of step by scaling the default clip's speed by a random
 * factor from 0.5 to 1 and starting it at a random point in its length.
 */
using UnityEngine;

[RequireComponent(typeof (Animation))]
[AddComponentMenu("Push-a-Nut/Animation/Random Animation Offset")]
public class RandomAnimOffset : MonoBehaviour
{
	public RandomAnimOffset (){}
	
	void Start ()
	{
		animation[animation.clip.name].normalizedSpeed *= Random.Range (0.5f, 1.0f);
		animation[animation.clip.name].normalizedTime = Random.value;
	}
}
