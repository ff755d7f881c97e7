/*
 * Applies the chosen skin's material to the first Renderer found under this object's root. It does
 * so at Start from the saved GetSkin value, then again on each SetSkin message. At Start a skin of
 * 0 keeps the current material, and an ID with no definition changes nothing.
 */
using UnityEngine;

public class PlayerSkinSelector : MonoBehaviour
{
	public PlayerSkinDefinitions _skinDefinitions;
	
	private Renderer _renderer;
	
	void Awake()
	{
		_renderer = transform.root.GetComponentInChildren <Renderer> ();
	}
	
	void OnEnable()
	{
		Messenger<int>.AddListener(gameObject, "SetSkin", OnSetSkin);
	}
	
	void OnDisable()
	{
		Messenger<int>.RemoveListener(gameObject, "SetSkin", OnSetSkin);
	}
	
	void Start()
	{
		int skinID = 0;
		
		Messenger<int>.BroadcastToAllListeners("GetSkin", ref skinID);

		if(skinID != 0)
		{
			OnSetSkin(ref skinID);
		}
	}
	
	void OnSetSkin(ref int skinID)
	{
		for (int i = 0; i < _skinDefinitions.skins.Length; ++i)
		{
			// Every matching entry is applied, so with duplicate IDs the last one wins.
			if (_skinDefinitions.skins[i].optionID == skinID)
			{
				_renderer.material = _skinDefinitions.skins[i].material;
			}
		}
	}
}
