/*
 * Static leaderboard and achievement calls with empty bodies here: IsAvailable reports false, ID
 * and alias come back empty, and the report and show calls return without doing anything. Awake
 * keeps the first instance alive across scene loads and discards any later one.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameCenterInterface : MonoBehaviour 
{
    /// <summary>
    /// Nothing in this class fills these dictionaries or sets the received flags.
    /// </summary>
    public static System.Collections.Generic.Dictionary<string, GameCenterAchievement> m_PlayerAchievements = null;
    public static System.Collections.Generic.Dictionary<string, GameCenterAchievementMetadata> m_Achievements;
    static bool m_Init = false;

    public static bool m_ReceivedAchievements = false;
    public static bool m_ReceivedPlayerAchievements = false;

    void Start()
    {
    }

    void Awake()
    {
        // m_Init is static, so only the first instance ever created persists; a copy that is
        // loaded later destroys itself at once.
        if (!m_Init)
        {
            DontDestroyOnLoad(gameObject);
            m_Init = true;
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    public static bool IsAvailable()      
    {
        return false;
    }

    public static void ReportScore(int score, string categoryId)
    {
    }

    public static string GetID()
    {
        return string.Empty;
    }

    public static string GetAlias()
    {
        return string.Empty;
    }

    public static void ShowLeaderboard()
    {
    }

    public static void ShowLeaderboard(string categoryId)
    {
    }

    public static void ReportAchievement(string id)
    {
        // The one-argument form reports a progress of 100.0.
        ReportAchievement(id, 100.0f);
    }

    public static void ReportAchievement(string id, float progress)
    {
    }

    public static void ShowAchievements()
    {
    }

    }
