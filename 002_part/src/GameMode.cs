/*
 * Runs a match clock and ends the match when it runs out or on a RequestEndMatch message. At the
 * end it broadcasts MatchOver and, when not the server, asks listeners for end-game data and to
 * store offline stats. Start creates the Timer, and Update advances it each frame and pushes it
 * into the UI time gauge once one is found. Messenger handlers answer queries for the title, the
 * elapsed time and the game-over state.
 */
using System.Text.RegularExpressions;

using UnityEngine;

public class GameMode : MonoBehaviour
{
    public enum GameModeEnum
    {
        Strategy,
        Arcade,
        All
    }

    public static GameModeEnum ConvertToGameType(string InputString)
    {
        // Null and any unrecognised text map to All; the comparison is case-insensitive through
        // ToLower.
        if (InputString == null)
            return GameModeEnum.All;

        InputString = InputString.ToLower();
        switch (InputString)
        {
            case "strategy":
                return GameModeEnum.Strategy;
            case "arcade":
                return GameModeEnum.Arcade;
            default:
                return GameModeEnum.All;
        }
    }

    protected GameModeEnum m_GameModeTypeIndex = GameModeEnum.All;
    public float m_MatchTimeLimit   = 600.0f;
    public Timer m_MatchTimer       = null;
    protected UIGaugeTime m_UIGaugeMatchTime    = null;
    public string m_Title = string.Empty;

    private bool m_GameOver = false;
    private bool m_Paused = false;

    public virtual void OnEnable()
    {
        Messenger.AddListener(gameObject, "RequestEndMatch", OnRequestEndMatch);
        Messenger<float>.AddListener(gameObject, "GetGameTimeElapsed", OnGetGameTimeElapsed);
        Messenger<bool>.AddListener(gameObject, "IsGameOver", OnIsGameOver);
        Messenger<string>.AddListener(gameObject, "GetGameTitle", OnGetGameTitle);
    }

    public virtual void OnDisable()
    {
        Messenger.RemoveListener(gameObject, "RequestEndMatch", OnRequestEndMatch);
        Messenger<float>.RemoveListener(gameObject, "GetGameTimeElapsed", OnGetGameTimeElapsed);
        Messenger<bool>.RemoveListener(gameObject, "IsGameOver", OnIsGameOver);
        Messenger<string>.RemoveListener(gameObject, "GetGameTitle", OnGetGameTitle);
    }

    public void OnGetGameTitle(ref string Title)
    {
        // Match the world - level string only
        string wlPat = @"W(\d+)-L(\d+)";

        Regex r = new Regex(wlPat, RegexOptions.IgnoreCase);

        Match m = r.Match(Application.loadedLevelName);
        int worldNumber = 0;
        int levelNumber = 0;
        if (m.Success)
        {
            worldNumber = System.Convert.ToInt32(m.Groups[1].Value);
            levelNumber = System.Convert.ToInt32(m.Groups[2].Value);
        }

        Title = string.Format("{0}-{1}: {2}", worldNumber, levelNumber, m_Title);
    }

    public void OnIsGameOver(ref bool GameOver)
    {
        GameOver = m_GameOver;
    }

    public void OnGetGameTimeElapsed(ref float TimePassed)
    {
        // With no timer, the caller's value is left unchanged.
        if (null != m_MatchTimer)
        {
            TimePassed = m_MatchTimer.GetElapsed();
        }
    }


    public virtual void Start()
    {
        // Update uses m_MatchTimer without a null check, so it relies on Start having run first,
        // which Unity does before the first Update.
        m_MatchTimer = new Timer(m_MatchTimeLimit, false);
    }

    public virtual void Update()
    {
        // Once GameOver has run, the timer stops and the gauge is no longer refreshed.
        if (false == m_GameOver)
        {
            if (false == m_Paused)
            {
                m_MatchTimer.Update(Time.deltaTime);
            }

            // The match-time gauge of the UI scene shows the timer once that scene is loaded.
            if (null == m_UIGaugeMatchTime)
            {
                // FindObjectOfType scans the scene, and this lookup repeats each frame only until
                // a gauge is found.
                m_UIGaugeMatchTime = FindObjectOfType(typeof(UIGaugeTime)) as UIGaugeTime;
            }
            if (null != m_UIGaugeMatchTime)
            {
                m_UIGaugeMatchTime.SetTimer(m_MatchTimer);
                m_UIGaugeMatchTime.RefreshValueFromTimer();
            }

            // GameOver sets m_GameOver first, so the end is triggered just once from here.
            if (true == m_MatchTimer.GetIsElapsed())
            {
                GameOver();
            }
        }
    }

    public void OnGetGameModeType(ref GameModeEnum GameModeType)
    {
        GameModeType = m_GameModeTypeIndex;
    }

    public float GetRemainingGameTime()
    {
        if (null != m_MatchTimer)
        {
            return m_MatchTimer.GetRemaining();
        }
        // Returns 0 when no timer exists yet.
        return 0.0f;
    }

    public void SetRemainingGameTime(float TimeLeftInMatch)
    {
        if (null != m_MatchTimer)
        {
            m_MatchTimer.SetRemaining(TimeLeftInMatch);
        }
        else
        {
            // With no timer yet, this creates one whose limit is the given time.
            m_MatchTimer = new Timer(TimeLeftInMatch, false);
        }
    }

    protected virtual void GameOver()
    {
        m_GameOver = true;
        Messenger.BroadcastToAllListeners("MatchOver");
        // Network.isServer is false with no network session as well, so single-player matches take
        // this branch.
        if (false == Network.isServer)
        {
            string DataToUpdate = string.Empty;
            Messenger<string>.BroadcastToAllListeners("GetEndgameData", ref DataToUpdate);

            Messenger.BroadcastToAllListeners("StoreOfflineStats");
        }
    }

    protected void OnRequestEndMatch()
    {
        GameOver();
    }
}
