/*
 * Holds a chunk length with a getter and a setter.
 */
using UnityEngine;

public class TerrainChunk : MonoBehaviour {
	public float _length;
	public float GetLength(){ return  _length; }
	public void SetLength(float length){ _length=length;}
}
