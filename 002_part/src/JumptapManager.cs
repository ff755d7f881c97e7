using UnityEngine;
using System.Collections;

/// <summary>
/// Sends a one-time purchase conversion for this install and keeps retrying on later launches until
/// one request succeeds.
/// </summary>
public class JumptapManager : MonoBehaviour {
    public bool m_Debug = false;
	
	public string       m_ApplicationID     = "com.jumptap.TestApp";
	public string 	    m_FlagKeyFirstRun   = "FirstRun";
	public string       m_FlagKeyFirstRunDate = "FirstRunDate";
	public string 	    m_FlagKeyPurchaseTracked = "PurchaseTracked";
	public string	    m_DateFormatString  = "yyyyMMddHHmmss";
	public string 	    m_URL  			    = "http://a.jumptap.com/a/conversion?hid={0}&app={1}&event=Purchase&date={2}";
	private float 	    m_WebTimeout 	    = 30;  
	private int			m_WebTries 			= 3;
	
	private string 	m_DateString 	= string.Empty;
	protected string m_HardwareID 	= string.Empty;
	
	void Awake(){		
		m_DateString = System.DateTime.Now.ToString(m_DateFormatString);
        m_HardwareID = SystemInfo.deviceUniqueIdentifier;
		
		// A missing key reads as 0, so a fresh install takes this branch exactly once.
		if(PlayerPrefs.GetInt(m_FlagKeyFirstRun) == 0){
			StartCoroutine(PostToJumptap());
			
			// The first-run flag is set before the request finishes, so a failed report is picked
			// up by the PurchaseTracked branch on the next launch.
			PlayerPrefs.SetInt(m_FlagKeyFirstRun, 1);
			
			//As a backup, store the first run date so if this fails for some reason we have the right date for next/future run(s)
			PlayerPrefs.SetString(m_FlagKeyFirstRunDate, m_DateString);
		}else if(PlayerPrefs.GetInt(m_FlagKeyPurchaseTracked) == 0){
			//If for some reason we haven't tracked a purchaes we need to use the original first run date (otherwise it's considered a new purchase)
			m_DateString = PlayerPrefs.GetString(m_FlagKeyFirstRunDate, m_DateString);
			// Reuses the stored first-run date so a retried report carries the same date as the
			// first attempt.
			StartCoroutine(PostToJumptap());
		}else{
			//If we are not going to share we should remove this object, 
			//so that we don't keep anything in scene that we don't need
			Destroy(this.gameObject);	
		}
	}
	
	public IEnumerator PostToJumptap(){
		string error 	= string.Empty;
		
		//Check if we have internet connection first
		bool InternetReachable = (Application.internetReachability != NetworkReachability.NotReachable);
		
		if(InternetReachable){
			WWW Request 	= null;	
			
			// Overwrites the template with the filled URL, so the placeholders are gone after the
			// first call on this instance.
			m_URL 	= string.Format(m_URL, m_HardwareID, m_ApplicationID, m_DateString);
			
            // In debug mode the URL is built but no request is sent and PurchaseTracked is never
            // set.
            if(m_Debug) yield break;

            Request = new WWW(m_URL);
			
			//try up to m_WebTries times
			int tries = 0;
			bool Succeeded = false;
			// Each try waits up to m_WebTimeout seconds, polling every 0.5 s, so three timeouts
			// take about 90 s of real time.
			while(tries < m_WebTries){
				//track when the request started
				float TimeStart = Time.realtimeSinceStartup;
			
				bool Fail = false;
				while(!Request.isDone){
				  //determine if the HTTP Post Times Out
				  Fail = (Time.realtimeSinceStartup - TimeStart) > m_WebTimeout;
				  
				  //if it didn't timeout, then delay, if it did fail break and repeat the request
				  if(!Fail)	yield return new WaitForSeconds(0.5f);
				  else	break;
				}
				
				// A timed-out request may still report no error, so the timeout flag must be
				// checked too.
				if(Request.error == null && !Fail){
					//success...no need to try again
					Succeeded = true;
					error = string.Empty;
					break;
				}else{
					//remember why it failed, then set this up again for the retry
					error = Fail ? "Request timed out." : Request.error;
					// The failed request is released; a new one is issued only for another try.
					Request.Dispose();
					if(tries + 1 < m_WebTries) Request = new WWW(m_URL);
				}
				tries++;
			}
			
			if(Succeeded){
				//mark in player prefs that we have reported this as our first session (we are good to go)
				PlayerPrefs.SetInt(m_FlagKeyPurchaseTracked, 1);
			}
		}else{
			error = "Problem communicating with JumpTap: Internet unreachable.";
		}		
		
		// Error holds only the most recent failure reason; a later success clears it.
		if(error.Length > 0) Debug.LogError("Problem communicating with JumpTap: " + error);
	}	
	
}
