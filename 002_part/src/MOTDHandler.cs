/*
 * Downloads the message-of-the-day list as XML, remembers which messages the player has read in
 * PlayerPrefs, and answers queries from listener components through the Messenger. Start runs the
 * fetch coroutine. After parsing, saved read ids are applied before unread messages are counted,
 * and then count, unread and current-message notices are broadcast so listeners refresh. The list,
 * the fetched flag and the unread count are static, so every instance shares them, while the
 * current index and the in-progress flag belong to each instance. Paging to a message or opening
 * one marks it read and rewrites the saved id list.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class MOTDHandler : MonoBehaviour 
{

	/// <summary>
	/// One parsed news entry; read starts false and is set either from the saved ids or when the
	/// entry is shown.
	/// </summary>
	private class MOTDComponent
	{
        public int id = -1;
		public string subject;
		public string body;
        public string extra;
        public bool read;
	}

    public string _MotdPanelName = "MOTD-Panel";
	public string _NewsURL = "http://news.example/BounceServer/UserGetNews";
	
	/// <summary>
	/// Static, so a later instance skips the download and reuses _MOTDs. It stays false when the
	/// XML has no story list, so the next Start fetches again.
	/// </summary>
	private static bool _fetchedList = false;
	/// <summary>
	/// Per-instance guard: if the coroutine runs again while a download is pending, it does
	/// nothing, broadcasts included.
	/// </summary>
	private bool _fetching = false;
	private static MOTDComponent[] _MOTDs = null;
	private int _curIndex = 0;
    /// <summary>
    /// Kept in step with the read flags by CountUnreadMOTDs, and lowered by one in
    /// OnMOTDOpenNotify.
    /// </summary>
    private static int _unreadMOTDCount;

    void Start()
    {
        StartCoroutine(FetchMOTDFromWebservice());
    }
	
	IEnumerator FetchMOTDFromWebservice()
    {
		if (!_fetching)
		{
		
			if (!_fetchedList)
			{
				_fetching = true;
				WWW DataRequest = new WWW(_NewsURL);
				// Waits for the download to finish before parsing.
				yield return DataRequest;
				
				List<MOTDComponent> motdList = new List<MOTDComponent>();
				XMLParser Parser = new XMLParser();
				XMLNode RootNode = Parser.Parse(DataRequest.text);
				if (null != RootNode) 
				{
		            // Get our list
		            XMLNodeList storyList = RootNode.GetNodeList("ArrayOfNews>0>news");
		            if (null != storyList) 
		            {
		                for (int storynum = 0; storynum < storyList.Count; ++storynum) 
		                {
							MOTDComponent newEntry = new MOTDComponent();
							// Each entry reads the first text child of id, subject, body and
							// extra; Convert.ToInt32 throws if id is not a number.
							newEntry.id = Convert.ToInt32(((XMLNode)storyList[storynum]).GetValue("id>0>_text"));
							newEntry.subject = ((XMLNode)storyList[storynum]).GetValue("subject>0>_text");
							newEntry.body = ((XMLNode)storyList[storynum]).GetValue("body>0>_text");
                            newEntry.extra = ((XMLNode)storyList[storynum]).GetValue("extra>0>_text");
                            newEntry.read = false;
                            motdList.Add(newEntry);
		                }
						_fetchedList = true;
					}
				}
				// When parsing found nothing, this stores an empty array rather than null, so the
				// count handlers report 0.
				_MOTDs = motdList.ToArray();
                // Read flags must be restored before counting; in the other order, every message
                // would count as unread.
                LoadUpdatedMOTDReadStatus();
                CountUnreadMOTDs();
                _fetching = false;
			}

            // Also reached with cached data, so a new instance still opens the panel at the first
            // unread message and refreshes its listeners.
            if (_unreadMOTDCount > 0)
            {
                _curIndex = GetIndexOfFirstUnreadMail();
                // Deferred to a later frame through Invoke; BringInUIPanel also marks the message
                // at _curIndex as read.
                Invoke("BringInUIPanel", 0.001f);
            }
            Messenger.BroadcastToAllListeners("MOTDCountChanged");
            Messenger.BroadcastToAllListeners("UnreadMOTDCountChanged");
            Messenger.BroadcastToAllListeners("CurrentMOTDChanged");
		}
	}

    /// <summary>
    /// Needs a UIPanelManager on this same object; without one, nothing is shown and the message
    /// stays unread.
    /// </summary>
    void BringInUIPanel()
    {
        UIPanelManager pm = GetComponent<UIPanelManager>();
        if (null != pm && _MotdPanelName != null)
        {
            pm.BringIn(_MotdPanelName);
            OnMOTDOpenNotify();
        }
    }
    #region Messaging
    void OnEnable()
    {
        Messenger<int>.AddListener(this.gameObject, "GetMOTDCount", OnGetMOTDCount);
        Messenger<int>.AddListener(this.gameObject, "GetUnreadMOTDCount", OnGetUnreadMOTDCount);
        Messenger<string>.AddListener(this.gameObject, "GetCurrentMOTDSubject", OnGetCurrentMOTDSubject);
        Messenger<string>.AddListener(this.gameObject, "GetCurrentMOTDBody", OnGetCurrentMOTDBody);
        Messenger<string>.AddListener(this.gameObject, "GetCurrentMOTDExtra", OnGetCurrentMOTDExtra);
        Messenger<int>.AddListener(this.gameObject, "GetCurrentMOTDIndex", OnGetCurrentMOTDIndex);
        Messenger.AddListener(this.gameObject, "IncrementCurrentMOTD", OnIncrementCurrentMOTD);
        Messenger.AddListener(this.gameObject, "DecrementCurrentMOTD", OnDecrementCurrentMOTD);
        Messenger.AddListener(this.gameObject, "MOTDOpenNotify", OnMOTDOpenNotify);
    }

    void OnDisable()
    {
        Messenger<int>.RemoveListener(this.gameObject, "GetMOTDCount", OnGetMOTDCount);
        Messenger<int>.RemoveListener(this.gameObject, "GetUnreadMOTDCount", OnGetUnreadMOTDCount);
        Messenger<string>.RemoveListener(this.gameObject, "GetCurrentMOTDSubject", OnGetCurrentMOTDSubject);
        Messenger<string>.RemoveListener(this.gameObject, "GetCurrentMOTDBody", OnGetCurrentMOTDBody);
        Messenger<string>.RemoveListener(this.gameObject, "GetCurrentMOTDExtra", OnGetCurrentMOTDExtra);
        Messenger<int>.RemoveListener(this.gameObject, "GetCurrentMOTDIndex", OnGetCurrentMOTDIndex);
        Messenger.RemoveListener(this.gameObject, "IncrementCurrentMOTD", OnIncrementCurrentMOTD);
        Messenger.RemoveListener(this.gameObject, "DecrementCurrentMOTD", OnDecrementCurrentMOTD);
        Messenger.RemoveListener(this.gameObject, "MOTDOpenNotify", OnMOTDOpenNotify);
    }

    /// <summary>
    /// These ref handlers answer Messenger queries by overwriting the caller's value; the count is
    /// 0 until a list exists.
    /// </summary>
    void OnGetMOTDCount(ref int count)
    { 
        count = (null != _MOTDs) ? _MOTDs.Length : 0;
    }

    void OnGetUnreadMOTDCount(ref int count)
    {
        count = _unreadMOTDCount;
    }
	
	void OnGetCurrentMOTDSubject(ref string subject)
	{
	    // The length check keeps an out-of-range index from throwing and answers null instead.
	    if (null != _MOTDs && _MOTDs.Length > _curIndex)
	    {
	        subject = _MOTDs[_curIndex].subject;
	    }
	    else
	    {
	        subject = null;
	    }
	}
	
	void OnGetCurrentMOTDBody(ref string body)
	{
	    if (null != _MOTDs && _MOTDs.Length > _curIndex)
	    {
	        body = _MOTDs[_curIndex].body;
	    }
	    else
	    {
	        body = null;
	    }
	}

    void OnGetCurrentMOTDExtra(ref string extra)
    {
        if (null != _MOTDs && _MOTDs.Length > _curIndex)
        {
            extra = _MOTDs[_curIndex].extra;
        }
        else
        {
            extra = null;
        }
    }

    void OnGetCurrentMOTDIndex(ref int index)
    {
        index = _curIndex;
    }

    void OnIncrementCurrentMOTD()
    {
		if (null != _MOTDs && _MOTDs.Length > 0)
		{
		    // Paging wraps around. With 3 messages, index 2 goes to 0 here, and index 0 goes to 2
		    // in OnDecrementCurrentMOTD. Each step marks the newly shown message read.
		    if (_curIndex+1 >= _MOTDs.Length)
		    {
		        _curIndex = 0;
		    }
            else
            {
                _curIndex++;
            }
            Messenger.BroadcastToAllListeners("CurrentMOTDChanged");

            OnMOTDOpenNotify();
		}
    }

    void OnDecrementCurrentMOTD()
    {
		if (null != _MOTDs && _MOTDs.Length > 0)
		{
		    if (_curIndex == 0)
		    {
		        _curIndex = _MOTDs.Length-1;
		    }
            else
            {
                _curIndex--;
            }
            Messenger.BroadcastToAllListeners("CurrentMOTDChanged");

            OnMOTDOpenNotify();
		}
    }

    /// <summary>
    /// Returns 0 when every message is read; FetchMOTDFromWebservice only calls it when at least
    /// one is unread.
    /// </summary>
    int GetIndexOfFirstUnreadMail()
    {
        for (int i = 0; i < _MOTDs.Length; i++)
        {
            if (_MOTDs[i].read == false)
            {
                return i;
            }
        }
        return 0;
    }

    void CountUnreadMOTDs()
    {
        _unreadMOTDCount = 0;
        foreach (MOTDComponent m in _MOTDs)
        {
            if (m.read == false)
            {
                _unreadMOTDCount++;
            }
        }
    }


    void OnMOTDOpenNotify()
    {
        if (_MOTDs.Length > 0)
        {
            // The read check means viewing the same message again leaves the count and the saved
            // list alone.
            if (_MOTDs[_curIndex].read == false)
            {
                _MOTDs[_curIndex].read = true;
                SaveUpdatedMOTDReadStatus();
                _unreadMOTDCount--;

                Messenger.BroadcastToAllListeners("UnreadMOTDCountChanged");
            }
        }
    }

    /// <summary>
    /// The saved value is a comma-separated list of ids. Ids with no matching message are skipped,
    /// and a piece that is not a number makes Convert.ToInt32 throw.
    /// </summary>
    void LoadUpdatedMOTDReadStatus()
    {
        if (PlayerPrefs.HasKey("ReadMOTD"))
        {
            string motdlist = Utilities.Load <string>("ReadMOTD");
            if (motdlist.Length > 0)
            {
                string[] vals = motdlist.Split(',');
                foreach (string s in vals)
                {
                    int id = Convert.ToInt32(s);
                    foreach (MOTDComponent m in _MOTDs)
                    {
                        if (m.id == id)
                        {
                            m.read = true;
                            break;
                        }
                    }
                }                
            }
        }
    }

    void SaveUpdatedMOTDReadStatus()
    {
        string storeThis = string.Empty;
        // Rebuilds the list from the current messages only. For example, if ids 4 and 7 are read,
        // the result is "4,7", so ids of messages no longer served drop out of storage.
        foreach (MOTDComponent m in _MOTDs)
        {
            if (m.read)
            {
                if (storeThis.Length > 0)
                {
                    storeThis += ",";
                }
                storeThis += m.id.ToString();
            }
        }
        Utilities.Save<string>("ReadMOTD", storeThis);
    }
    #endregion
}
