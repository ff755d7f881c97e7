using UnityEngine;

/// <summary>
/// A prop in the world; Rolling pushes it only while activeProp is set.
/// </summary>
public class Prop : MonoBehaviour
{
	public bool activeProp;
}
