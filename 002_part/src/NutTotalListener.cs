/*
 * Shows the player's nut total in this object's SpriteText, read through a "GetNuts" query at
 * Start and after each "AddNuts" broadcast.
 */
using UnityEngine;

public class NutTotalListener : MonoBehaviour
{
	SpriteText _text;
	
	void Awake()
	{
		_text = GetComponent<SpriteText>();
	}
	
	// Use this for initialization
	void Start ()
	{
		UpdateNuts();
	}
	
	void OnEnable()
	{
		Messenger<int>.AddListener(gameObject, "AddNuts", OnAddNuts);
	}
	
	void OnDisable()
	{
		Messenger<int>.RemoveListener(gameObject, "AddNuts", OnAddNuts);
	}
	
	/// <summary>
	/// The added amount is ignored; the total is queried again a moment later through Invoke, after
	/// this broadcast has returned.
	/// </summary>
	void OnAddNuts(ref int Nuts)
	{
		Invoke("UpdateNuts", 0.001f);
	}
	
	void UpdateNuts()
	{
		int nutCount = 0;
		Messenger<int>.BroadcastToAllListeners("GetNuts", ref nutCount);
		if (null != _text)
		{
			_text.Text = nutCount.ToString();
		}
	}
}
