/*
 * On Awake it logs a StartLevel metric and loads the UI scene additively, plus the shop scene
 * unless it is already loaded. It then unloads unused assets and broadcasts GoodiesReady. It also
 * keeps the set of activated extras, which other objects change and query through messages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
	public string m_UIScene;
	public string m_UIGoodiesScene = "Shop-UI";
	AsyncOperation m_BGLoad = null;
	HashSet<int> m_Extras = new HashSet<int>();

	// Use this for initialization
	void Awake()
	{
        StartCoroutine(PreloadScenes());

        Dictionary<string, string> myParams = new Dictionary<string, string>();
        MetricsInterface.logEventWithParameters("StartLevel", myParams);
	}

	public void OnEnable()
	{
		Messenger<int>.AddListener(gameObject, "ActivateExtra", OnActivateExtra);
		Messenger<int, bool>.AddListener(gameObject, "HasExtra", OnHasExtra);
	}

	public void OnDisable()
	{
		Messenger<int>.RemoveListener(gameObject, "ActivateExtra", OnActivateExtra);
		Messenger<int, bool>.RemoveListener(gameObject, "HasExtra", OnHasExtra);
	}

	public void OnActivateExtra(ref int Extra)
	{
		// A HashSet, so activating the same extra twice has no further effect.
		m_Extras.Add(Extra);
	}

	public void OnHasExtra(ref int Extra, ref bool Activated)
	{
		// The answer goes back through the ref argument to whoever broadcast HasExtra.
		Activated = m_Extras.Contains(Extra);
	}
		
    IEnumerator PreloadScenes()
    {
		bool AsyncLoad = true;

		if (!AsyncLoad)
		{
			Application.LoadLevelAdditive(m_UIScene);
			yield return null;

	        GameObject LoadingObj = GameObject.Find("Panel-Loading");
	        if (null != LoadingObj)
	        {
	            UIPanel WaitingPanel = LoadingObj.GetComponent<UIPanel>();
	            WaitingPanel.AddTempTransitionDelegate(LoadSceneDelegate);
	            WaitingPanel.BringIn();
	        }
	        else
	        {
	            StartCoroutine(CheckLoad(false));
	        }
        }
		else
		{
			// In the async path CheckLoad runs as its own coroutine and does all the loading.
			StartCoroutine(CheckLoad(true));
			yield return null;
		}
    }

    IEnumerator CheckLoad(bool AsyncLoad)
    {
		// The shop scene is skipped when its name is empty or MakeSingleton._LoadedSingletons
		// already lists it.
		bool LoadGoodies = m_UIGoodiesScene.Length > 0 && !MakeSingleton._LoadedSingletons.Contains(m_UIGoodiesScene);

		if (AsyncLoad)
		{
			m_BGLoad = Application.LoadLevelAdditiveAsync(m_UIScene);
			// Polls every 0.25 seconds instead of every frame.
			while (!m_BGLoad.isDone)
			{
				yield return new WaitForSeconds(0.25f);
			}
		} 
		else if (LoadGoodies)
		{
			Application.LoadLevelAdditive(m_UIGoodiesScene);
		}

		// The shop scene starts only after the UI scene has finished, so the two loads run one
		// after the other.
		if (AsyncLoad && LoadGoodies)
		{
			m_BGLoad = Application.LoadLevelAdditiveAsync(m_UIGoodiesScene);
			while (!m_BGLoad.isDone)
			{
				yield return new WaitForSeconds(0.25f);
			}
		}

		yield return null;

		// setup main ui
		if (!AsyncLoad)
		{
	        // In the synchronous path the loading panel brought in by PreloadScenes is dismissed
	        // here.
	        GameObject LoadingObj = GameObject.Find("Panel-Loading");
	        if (null != LoadingObj)
	        {
	            UIPanel WaitingPanel = LoadingObj.GetComponent<UIPanel>();
	            WaitingPanel.Dismiss();
	        }
	    }

		// Runs after both scenes are in, so GoodiesReady goes out only after the unload has
		// completed as well.
		m_BGLoad = Resources.UnloadUnusedAssets();
		while (!m_BGLoad.isDone)
		{
			yield return new WaitForSeconds(0.25f);
		}

		Messenger.BroadcastToAllListeners("GoodiesReady");
    }

    /// <summary>
    /// Registered on the loading panel in PreloadScenes; it starts the synchronous CheckLoad.
    /// </summary>
    public void LoadSceneDelegate(UIPanelBase panel, EZTransition trans)
    {
        StartCoroutine(CheckLoad(false));
    }
}
