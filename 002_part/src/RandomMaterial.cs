/*
 * On Awake, puts a random entry of _materials into slot _elementNumber of this object's renderer.
 * It does nothing when the renderer, the list or the slot is missing, or when the picked entry is
 * null.
 */
using UnityEngine;

[AddComponentMenu("Push-a-Nut/Miscellaneous/Random Material")]
public class RandomMaterial : MonoBehaviour
{
	public int						_elementNumber;
	public Material[]				_materials;

	public RandomMaterial() { }

	void Awake()
	{
		Renderer theRenderer = renderer;
		if (null == theRenderer || null == _materials || _materials.Length == 0 || _elementNumber >= theRenderer.materials.Length)
		{
			return;
		}

		// The integer overload of Random.Range excludes its upper bound, so the pick runs from 0
		// to Length-1.
		int materialIdx = Random.Range (0, _materials.Length);
		if (null == _materials[materialIdx])
		{
			return;
		}
		
		// Renderer.materials returns a copy, so the array is changed and assigned back to take
		// effect.
		Material[] renMaterials = theRenderer.materials;
		renMaterials[_elementNumber] = _materials[materialIdx];
		theRenderer.materials = renMaterials;
	}
}
