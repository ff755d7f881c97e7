/*
 * Inspector list that pairs each skin option ID with the material PlayerSkinSelector applies for
 * it.
 */
using UnityEngine;

public class PlayerSkinDefinitions : MonoBehaviour
{
	[System.Serializable]
	public class Skin
	{
		public int optionID;
		public Material material;
	}
	
	public Skin[] skins;
}
