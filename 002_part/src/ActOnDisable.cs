using UnityEngine;

/// <summary>
/// Runs OnDisableAction only for disables during play, not for teardown from a scene load or quit.
/// Neither flag is ever cleared.
/// </summary>
public class ActOnDisable : MonoBehaviour
{
	private bool m_IsApplicationQuitting;
	private bool m_IsNewSceneLoaded;
    
    public virtual void Awake()
	{
    }

	public virtual void Start()
	{
    }
	
	/// <summary>
	/// OnEnable()
	/// </summary>
	public virtual void OnEnable()
	{
	    Messenger<string>.AddListener(gameObject, "PostSceneLoad", OnPostSceneLoad);
	}
	
	/// <summary>
	/// OnDisable()
	/// </summary>
	public virtual void OnDisable()
	{
		// Final check to see that the scene has not been unloaded yet
		if (!m_IsNewSceneLoaded && !m_IsApplicationQuitting) {
            OnDisableAction();
        }
   
	    Messenger<string>.RemoveListener(gameObject, "PostSceneLoad", OnPostSceneLoad);
	}
	
	public void OnApplicationQuit() {
	    m_IsApplicationQuitting = true;
	}
	
	#region Overrides
	    
	protected virtual void OnDisableAction()
	{
		// virtual - do nothing
	}
		
	#endregion
	
	private void OnPostSceneLoad(ref string LoadingSceneName)
	{
	    m_IsNewSceneLoaded = true;
	}
}
