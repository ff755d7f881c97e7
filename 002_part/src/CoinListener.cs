using UnityEngine;


public class CoinListener : MonoBehaviour
{
    private SpriteText m_Coins;

    void Awake()
    {
        m_Coins = GetComponent<SpriteText>();
    }

    void Start()
    {
        UpdateCoins();
    }

    void UpdateCoins()
    {
        int coins = 0;
        Messenger<int>.BroadcastToAllListeners("GetCoins", ref coins);
        m_Coins.Text = coins.ToString();
    }

    void OnEnable()
    {
        Messenger<int>.AddListener(gameObject, "AddCoins", OnAddCoins);
    }

    void OnDisable()
    {
        Messenger<int>.RemoveListener(gameObject, "AddCoins", OnAddCoins);
    }

    void OnAddCoins(ref int Coins)
    {
        // Delayed so the coin total is read after the owner of "GetCoins" has handled the same
        // "AddCoins" message.
        Invoke("UpdateCoins", 0.001f);
    }
}
