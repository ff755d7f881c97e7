using UnityEngine;

/// <summary>
/// Links the goodies object to the panel manager once goodies are ready
/// </summary>
public class LinkGoodies : MonoBehaviour
{
	/// <summary>
	/// Never checked for null; LinkPanel and Update use it directly.
	/// </summary>
	public GoodiesManager m_GoodiesObject = null;
	public string m_PanelManagerName = "Panel-Manager";
	
	void Awake()
	{
		Messenger.AddListener(gameObject, "GoodiesReady", OnDoneLoading);
	}
	
	void OnDisable()
	{
		CancelInvoke();
	}
	
	void Update()
	{
		//Child goodies back to root if we're loading a new level
		if (Application.isLoadingLevel)
		{
			m_GoodiesObject.transform.parent = transform.root;
		}
	}
	
	void OnDoneLoading()
	{
		// While a LinkPanel retry is pending, another GoodiesReady must not start a second retry
		// chain.
		if (!IsInvoking())
		{
			LinkPanel();
		}	
	}
	
	void LinkPanel()
	{
		GameObject panelManager = GameObject.Find(m_PanelManagerName);   
		if (null == panelManager)
		{
			Debug.LogWarning("Unable to link panel");
			// No panel manager yet, so try again in 0.01 s. Each failed attempt logs a warning.
			Invoke("LinkPanel", 0.01f);
			return;
		}

		GoodiesManager link = m_GoodiesObject;
		// Reparenting, AddChild and the GetGameData coroutine run only while goodies are not yet
		// under this panel manager.
		if (link.transform.parent != panelManager.transform)
		{
			link.transform.parent = panelManager.transform;
			UIPanelManager pm = panelManager.GetComponent<UIPanelManager>();
			pm.AddChild(link.gameObject);
			StartCoroutine(link.GetGameData());
		} else {
			Debug.LogWarning("Panel Already Linked");
		}
	}
}
