/*
 * Keeps the player's lifetime run statistics for this game mode, updates them from gameplay
 * messages and saves them under the "GoingNuts" key. TrackedStats is the saved record. Its
 * constructor reads each field by name and gets zero for any key that is missing, and
 * GetObjectData writes the same names. OnGameOver folds one run into the totals, posts social
 * actions for records and long absences, broadcasts scores, saves and switches on the game-over
 * audio mix. OnRestart clears and saves the stats and switches that mix off.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

public class GameModeFlight : GameMode 
{
    [Serializable]
    public class TrackedStats : ISerializable 
	{
		/// <summary>
		/// Written to the stream as "version" together with the fields.
		/// </summary>
		private const int Version = 0;

        public int m_NutsCollected = 0;
        /// <summary>
        /// Five slots, indexed by nut type minus one; each slot is stored under its own key, such
        /// as "m_NutsCollectedByType0".
        /// </summary>
        public int[] m_NutsCollectedByType = new int[5];

        public int m_CurrentNuts = 0;
        public int m_DeathsTotal = 0;
        public int m_DeathsByTree = 0;
        public int m_DeathsByDynamite = 0;
        public int m_DeathsByOwl = 0;

        public float m_LongestFlight = 0.0f;
        public int	 m_MostNutsCollected = 0;
        public float m_TotalDistanceTraveled = 0.0f;

		/// <summary>
		/// DateTime ticks of the last absence post; at 0 the gap is huge, so the first game over
		/// always posts.
		/// </summary>
		public long m_LastPlay = 0;

        public TrackedStats() {}

		/// <summary>
		/// Each field is read through a TryCatch helper, so data saved without some field loads
		/// that field as 0 instead of failing; only as many array keys are read as the array holds
		/// (5).
		/// </summary>
		public TrackedStats(SerializationInfo info, StreamingContext ctxt)
		{
            m_NutsCollected				= TryCatchInt(info, "m_NutsCollected");
            m_CurrentNuts				= TryCatchInt(info, "m_CurrentNuts");
            m_LongestFlight				= TryCatchFloat(info, "m_LongestFlight");
            m_MostNutsCollected			= TryCatchInt(info, "m_MostNutsCollected");
			m_TotalDistanceTraveled		= TryCatchFloat(info, "m_TotalDistanceTraveled");
			m_LastPlay					= TryCatchInt64(info, "m_LastPlay");

            m_DeathsTotal				= TryCatchInt(info, "m_DeathsTotal");
            m_DeathsByTree				= TryCatchInt(info, "m_DeathsByTree");
            m_DeathsByDynamite			= TryCatchInt(info, "m_DeathsByDynamite");
            m_DeathsByOwl				= TryCatchInt(info, "m_DeathsByOwl");

            for (int i=0; i < m_NutsCollectedByType.Length; i++)
            {
                m_NutsCollectedByType[i]= TryCatchInt(info, "m_NutsCollectedByType" + i);
            }
		}

        public void Reset()
        {
            m_NutsCollected = 0;
            // Zeroes the same array in place rather than replacing it.
            for (int i = 0; i < m_NutsCollectedByType.Length; i++)
            {
                m_NutsCollectedByType[i] = 0;
            }

            m_CurrentNuts = 0;
            m_DeathsTotal = 0;
            m_DeathsByTree = 0;
            m_DeathsByDynamite = 0;
            m_DeathsByOwl = 0;

            m_LongestFlight = 0.0f;
            m_MostNutsCollected = 0;
            m_TotalDistanceTraveled = 0.0f;
            m_LastPlay = 0;
        }

        /// <summary>
        /// Any exception from GetInt32, whether the name is missing or the value won't convert,
        /// gives 0.
        /// </summary>
        protected int TryCatchInt(SerializationInfo info, string name)
        {
            int val;

            try
            {
                val = info.GetInt32(name);
            }
            catch (Exception)
            {
                val = 0;
            }

            return val;
        }

		protected float TryCatchFloat(SerializationInfo info, string name)
		{
			float val;

			try
			{
				val = info.GetSingle(name);
			}
			catch (Exception)
			{
				val = 0.0f;
			}

			return val;
		}

		protected long TryCatchInt64(SerializationInfo info, string name)
		{
			long val;
			
			try
			{
				val = info.GetInt64(name);
			}
			catch (Exception)
			{
				val = 0;
			}
			
			return val;
		}

		/// <summary>
		/// Keys must match those read in the constructor; if one name changes on only one side,
		/// that field loads as 0.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
		{
			info.AddValue("version", Version);
            info.AddValue("m_NutsCollected", m_NutsCollected);
            info.AddValue("m_CurrentNuts", m_CurrentNuts);
            info.AddValue("m_LongestFlight", m_LongestFlight);
            info.AddValue("m_MostNutsCollected", m_MostNutsCollected);
			info.AddValue("m_TotalDistanceTraveled", m_TotalDistanceTraveled);
			info.AddValue("m_LastPlay", m_LastPlay);

            info.AddValue("m_DeathsTotal", m_DeathsTotal);
            info.AddValue("m_DeathsByTree", m_DeathsByTree);
            info.AddValue("m_DeathsByDynamite", m_DeathsByDynamite);
            info.AddValue("m_DeathsByOwl", m_DeathsByOwl);

            for (int i = 0; i < m_NutsCollectedByType.Length; i++)
            {
                info.AddValue("m_NutsCollectedByType" + i, m_NutsCollectedByType[i]);
            }
        }
	}

    /// <summary>
    /// Replaced wholesale by ReadStats when a saved copy exists.
    /// </summary>
    TrackedStats m_Stats = new TrackedStats();
	public AudioMix		m_GameOverAudioMix;

    void Awake()
    {
        m_GameModeTypeIndex = GameModeEnum.Arcade;
    }

	public override void Start() 
	{
        ReadStats();
		base.Start ();
	}

	public override void OnEnable()
	{
		Messenger.AddListener(gameObject, "Restart", OnRestart);
		Messenger<float, int>.AddListener(gameObject, "GameOver", OnGameOver);

		Messenger<int, int>.AddListener(gameObject, "GrabbedNut", OnGrabbedNut);
		Messenger.AddListener(gameObject, "HitTree", OnHitTree);
        Messenger.AddListener(gameObject, "HitDynamite", OnHitDynamite);
        Messenger<string>.AddListener(gameObject, "HitGroup", OnHitOwl);

        Messenger<TrackedStats>.AddListener(gameObject, "GetStats", OnGetStats);

		base.OnEnable();
	}

    public override void OnDisable()
    {
        Messenger.RemoveListener(gameObject, "Restart", OnRestart);
        Messenger<float, int>.RemoveListener(gameObject, "GameOver", OnGameOver);

        Messenger<int, int>.RemoveListener(gameObject, "GrabbedNut", OnGrabbedNut);
        Messenger.RemoveListener(gameObject, "HitTree", OnHitTree);
        Messenger.RemoveListener(gameObject, "HitDynamite", OnHitDynamite);
        Messenger<string>.RemoveListener(gameObject, "HitGroup", OnHitOwl);

        Messenger<TrackedStats>.RemoveListener(gameObject, "GetStats", OnGetStats);

        base.OnDisable();
    }

    void OnGetStats(ref TrackedStats Stats)
    {
        // Hands out the live stats object, not a copy, so the caller sees later changes and can
        // change it.
        Stats = m_Stats;
    }

    void WriteStats()
    {
        Utilities.Save<TrackedStats>("GoingNuts", m_Stats);
    }

    void ReadStats()
    {
        // Without a saved key the fresh zeroed instance stays.
        if (PlayerPrefs.HasKey("GoingNuts"))
        {
            m_Stats = Utilities.Load<TrackedStats>("GoingNuts");
        }
    }

	void OnRestart()
	{
        // Saving right after Reset overwrites the stored stats with zeros.
        m_Stats.Reset();
        WriteStats();

        AudioMix RefAudioMix = m_GameOverAudioMix;
        Messenger<AudioMix>.Broadcast(AudioMixer.GetAudioMixerGameObject(), "DeactivateAudioMix", ref RefAudioMix);
	}

	void OnGameOver(ref float DistanceTraveled, ref int NutsCollected)
	{
        // Every game over counts as a death; the tree and dynamite counters are raised separately
        // by their hit messages.
        m_Stats.m_DeathsTotal++;
        m_Stats.m_NutsCollected += NutsCollected;

		// track the last time they played, and if it was more than five days ago, write it
		long CurrentTime = DateTime.Now.Ticks;
		// m_LastPlay is updated only when a post is made, so at most one absence post goes out per
		// five days, however often the player plays.
		TimeSpan TimeSinceLast = new TimeSpan(CurrentTime - m_Stats.m_LastPlay);
		if (TimeSinceLast.TotalDays > 5)
		{
			// post of the time since last play
			Dictionary<string, string> ActionDictionary = new Dictionary<string, string>();
			ActionDictionary.Add("message", "I just swam " + DistanceTraveled + "m in MagicCoral today!");
			ActionDictionary.Add("fish", QuavaVoAPI.GetApiHost() + "OpenGraph?gID=6&gAct=fish&id=" + PlayerSelection.GetSelectedPlayerOptionID());
			SocialNetworkInterface.Facebook_PostAction("magiccoral:swim", ActionDictionary);

			m_Stats.m_LastPlay = CurrentTime;
		}

		// track the distance regardless if it's a new record
		m_Stats.m_TotalDistanceTraveled += DistanceTraveled;

        // Strictly greater, so a run that ties the record is not treated as a new one.
        if (DistanceTraveled > m_Stats.m_LongestFlight)
        {
            m_Stats.m_LongestFlight = DistanceTraveled;

			Dictionary<string, string> ActionDictionary = new Dictionary<string, string>();
			ActionDictionary.Add("ref", "m");
			ActionDictionary.Add("count", DistanceTraveled.ToString());
			ActionDictionary.Add("message", "I just swam " + DistanceTraveled + "m in MagicCoral!");
			ActionDictionary.Add("record", QuavaVoAPI.GetApiHost() + "OpenGraph?gID=6&gAct=record");
			ActionDictionary.Add("fish", QuavaVoAPI.GetApiHost() + "OpenGraph?gID=6&gAct=fish&id=" + PlayerSelection.GetSelectedPlayerOptionID());
			SocialNetworkInterface.Facebook_PostAction("magiccoral:get_a_new", ActionDictionary);

			// submit new distance high score
			if (SocialNetworkInterface.IsLoggedInToFacebook)
			{
				// Option ID 1 marks a distance score and 2 a coral count; the count is turned into
				// a float to fit the shared ReportScore message.
				int nFBOptionID = 1;
				float fDist = DistanceTraveled;
				string strFB = SocialNetworkInterface.Facebook_GetAuth();
				string strCharID = PlayerSelection.GetSelectedPlayerOptionID().ToString();

				Messenger<int, float, string, string>.BroadcastToAllListeners("EndAPI:ReportScore", ref nFBOptionID, ref fDist, ref strCharID, ref strFB);
			}
        }

        if (NutsCollected > m_Stats.m_MostNutsCollected)
        {
            m_Stats.m_MostNutsCollected = NutsCollected;

			Dictionary<string, string> ActionDictionary = new Dictionary<string, string>();
			ActionDictionary.Add("ref", "coral");
			ActionDictionary.Add("count", NutsCollected.ToString());
			ActionDictionary.Add("message", "I just collected " + NutsCollected + " coral in MagicCoral!");
			ActionDictionary.Add("record", QuavaVoAPI.GetApiHost() + "OpenGraph?gID=6&gAct=record");
			ActionDictionary.Add("fish", QuavaVoAPI.GetApiHost() + "OpenGraph?gID=6&gAct=fish&id=" + PlayerSelection.GetSelectedPlayerOptionID());
			SocialNetworkInterface.Facebook_PostAction("magiccoral:get_a_new", ActionDictionary);

			// submit new coral high score
			if (SocialNetworkInterface.IsLoggedInToFacebook)
			{
				int nFBOptionID = 2;
				float fCoral = NutsCollected;
				string strFB = SocialNetworkInterface.Facebook_GetAuth();
				string strCharID = PlayerSelection.GetSelectedPlayerOptionID().ToString();

				Messenger<int, float, string, string>.BroadcastToAllListeners("EndAPI:ReportScore", ref nFBOptionID, ref fCoral, ref strCharID, ref strFB);
			}
        }

        // Sends the best distance on record, not this run's distance.
        UpdateScores(m_Stats.m_LongestFlight);

        // Saved only after every update above, so the stored copy includes this run.
        WriteStats();

		Messenger.BroadcastToAllListeners("AudioJukeboxAdvance");

        AudioMix RefAudioMix = m_GameOverAudioMix;
        Messenger<AudioMix>.Broadcast(AudioMixer.GetAudioMixerGameObject(), "ActivateAudioMix", ref RefAudioMix);

        Dictionary<string, string> myParams = new Dictionary<string, string>();
        myParams.Add("Nuts", NutsCollected.ToString());
        // Rounded to the nearest whole number, e.g. 123.6 becomes "124".
        myParams.Add("Distance", Mathf.RoundToInt(DistanceTraveled).ToString());
        MetricsInterface.logEventWithParameters("EndLevel", myParams);

        // report to game center + openfeint!
        GameCenterInterface.ReportScore(Mathf.RoundToInt(DistanceTraveled), "distance");
        GameCenterInterface.ReportScore(NutsCollected, "nuts");

        OpenFeintInterface.ReportScore(Mathf.RoundToInt(DistanceTraveled), "969466");
        OpenFeintInterface.ReportScore(NutsCollected, "969476");
	}
	
	void UpdateScores(float myVal)
	{	
		Messenger<float>.BroadcastToAllListeners("ShowLeaderboard", ref myVal);
	}

    void OnGrabbedNut(ref int type, ref int amount)
    {
        // Types 1 to 5 map to slots 0 to 4; 0, a negative value or 6 only logs a warning.
        if (type > 0 && type <= m_Stats.m_NutsCollectedByType.Length)
        {
            m_Stats.m_NutsCollectedByType[type-1]++;
        }
        else
        {
            Debug.LogWarning("GameModeFlight: Received unknown nut type (" + type + ") - increase m_NutsCollectedByType array size");
        }
    }

    void OnHitTree()
    {
        m_Stats.m_DeathsByTree++;
    }

    void OnHitDynamite()
    {
        m_Stats.m_DeathsByDynamite++;
    }

    void OnHitOwl(ref string collideGroup)
    {
        // Only the "shark" group counts toward m_DeathsByOwl; other groups are ignored.
        if (collideGroup == "shark")
        {
            m_Stats.m_DeathsByOwl++;
        }
    }
}
