/*
 * Plays the attached Animation's default clip once the object starts.
 */
using UnityEngine;

public class SeriouslyPlayAnimation : MonoBehaviour 
{
	void Start () 
	{
		animation.Play();
	}

}
