/*
 * Holds an inspector-assigned array of TerrainChunk components.
 */
using UnityEngine;

public class TerrainSet : MonoBehaviour {
	
	public TerrainChunk[] chunks;

}
