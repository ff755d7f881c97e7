/*
 * Scrolls the main texture of this object's material by adding _Velocity times frame time to the
 * offset every frame; without a renderer, nothing is set.
 */
using UnityEngine;

public class ScrollingUV : MonoBehaviour
{
	public Vector2 _Velocity;

	private Material _MeshMaterial;

	private Vector2 _Offset;

	private void Awake()
	{
		Renderer renderer = base.renderer;
		if (null != renderer)
		{
			this._MeshMaterial = renderer.material;
		}
	}

	private void Update()
	{
		this._Offset += Time.deltaTime * this._Velocity;
		if (null != this._MeshMaterial)
		{
			this._MeshMaterial.SetTextureOffset("_MainTex", this._Offset);
		}
	}
}
