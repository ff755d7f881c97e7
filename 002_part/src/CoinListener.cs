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
        Messenger<int>.BroadcastToAllListeners("GetNuts", ref coins);
        m_Coins.Text = coins.ToString();
    }

    void OnEnable()
    {
        // Read again each time the label wakes, as it misses "AddNuts" while it sleeps.
        UpdateCoins();
        Messenger<int>.AddListener(gameObject, "AddNuts", OnAddCoins);
    }

    void OnDisable()
    {
        Messenger<int>.RemoveListener(gameObject, "AddNuts", OnAddCoins);
    }

    void OnAddCoins(ref int Coins)
    {
        // Delayed so the coin total is read after the owner of "GetNuts" has handled the same
        // "AddNuts" message.
        Invoke("UpdateCoins", 0.001f);
    }
}
