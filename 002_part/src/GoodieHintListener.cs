/*
 * Plays the goodies hint effect once per component instance, when the coin count from "GetNuts"
 * exceeds CoinsToShowHint. The count is checked shortly after enabling and again after each
 * "AddNuts".
 */
using UnityEngine;

public class GoodieHintListener : MonoBehaviour
{
	public int CoinsToShowHint = 800;
	public BasicEffect m_UseGoodiesHintEffect = null;

	private bool PlayedFXBefore = false;

	void CheckToShowHint()
	{
		int coins = 0;
		Messenger<int>.BroadcastToAllListeners( "GetNuts", ref coins );
		
		// The test is strictly greater, so with 800 a count of 801 triggers the effect but 800
		// does not.
		if ((coins > CoinsToShowHint) && (!PlayedFXBefore) && (null != m_UseGoodiesHintEffect))
		{
			BasicEffect.PlayEffect( gameObject, m_UseGoodiesHintEffect );
			PlayedFXBefore = true;
		}
	}

    void OnEnable()
    {
		Messenger<int>.AddListener( gameObject, "AddNuts", OnAddCoins );
		// Deferred check so coin holders have a chance to register and answer "GetNuts" first.
		Invoke( "CheckToShowHint", .001f );
	}
	
    void OnDisable()
    {
		Messenger<int>.RemoveListener( gameObject, "AddNuts", OnAddCoins );
	}
	
	void OnAddCoins(ref int Coins)
	{
		Invoke( "CheckToShowHint", .001f );
	}
}
