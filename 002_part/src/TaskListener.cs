/*
 * Keeps one table of goals, achievements and tricks keyed by id, and answers the queries and
 * progress reports that arrive through Messenger. OnEnable builds the table from the three
 * inspector arrays, applies saved progress through LoadTasks, picks which goals start active and
 * syncs achievements. That order matters because LoadTasks marks tasks complete before the goals
 * are chosen. Task components broadcast "TaskUpdate" with an id and a percentage; OnTaskUpdate
 * stores it and, at 100, marks the task complete, sends bonus, achievement or goal messages and
 * writes the save string. Restart, game-over, pause and logout messages reset tasks, refill goals,
 * submit achievements or switch achievements off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TaskListener : MonoBehaviour {
  [Serializable]
  public class STask {
    public enum ETaskType { GOAL, ACHIEVEMENT, TRICK };
    
    public string name;
    public string description;
    public GameObject iconPrefab = null;
    [HideInInspector]
    public ETaskType type = ETaskType.GOAL;
    /// <summary>
    /// Key into m_IndexedTasks and into the save string; it must be unique across all three arrays,
    /// since SortedDictionary.Add throws on a duplicate key.
    /// </summary>
    public int id = 0;
    /// <summary>
    /// Persistent tasks are skipped by OnRestart, and any nonzero progress on them is saved;
    /// non-persistent tasks are written to the save only once complete, and only if they are goals
    /// or achievements.
    /// </summary>
    public bool persist = false;
    /// <summary>
    /// For a trick, the bonus sent with "AddBonus"; for a goal, the amount added to
    /// m_TotalGoalScore on completion.
    /// </summary>
    public int score = 0;
    /// <summary>
    /// Second achievement id, sent to OpenFeintInterface and used as the lookup key in its player
    /// achievements in place of id.
    /// </summary>
    public int openFeintID = 0;
    [HideInInspector]
    public float progress = 0f;
    [HideInInspector]
    public bool complete = false;
    [HideInInspector] 
    public bool active = true;
    /// <summary>
    /// Makes a goal active at startup even when it is complete or the active limit is already
    /// reached, and it still counts toward that limit.
    /// </summary>
    public bool debugForce = false;
    /// <summary>
    /// When set, an achievement's partial progress is not reported on each update; it can still be
    /// sent by SubmitInProgressAchievements on pause.
    /// </summary>
    public bool reportPeriodic = false;
	
	/// <summary>
	/// Shallow copy, so the clone shares iconPrefab and the strings with the original while the
	/// value fields are duplicated.
	/// </summary>
	public STask Clone()
	{
		return this.MemberwiseClone() as STask;
	}
  };
  
  public STask[] m_Tasks;
  public STask[] m_Achievements;
  public STask[] m_Tricks;
  
  /// <summary>
  /// All tasks by id; the ascending id order decides which goals become active first and what
  /// OnGetTaskByGoalIndex counts.
  /// </summary>
  private SortedDictionary<int, STask> m_IndexedTasks = new SortedDictionary<int, STask>();
  
  /// <summary>
  /// Sum of the scores of completed goals, rebuilt from the save in LoadTasks and raised in
  /// OnTaskUpdate.
  /// </summary>
  private int m_TotalGoalScore = 0;
  
  /// <summary>
  /// Limit on goals active at once, applied at startup and by ActivateNextGoal.
  /// </summary>
  public int m_MaxActiveGoals = 3;
  
  /// <summary>
  /// The type and state reset is applied to the array entries before any cloning, so clones start
  /// reset too. With cloneTasks false the table holds the inspector objects themselves, so runtime
  /// changes show up in the arrays.
  /// </summary>
  private void InitializeTasksSystem(bool cloneTasks)
  {
    // Build up tasks table for the game
    m_IndexedTasks.Clear();
    foreach ( STask task in m_Tasks )
    {
      task.type = STask.ETaskType.GOAL;
      task.active = false;
      task.complete = false;
      task.progress = 0f;
      m_IndexedTasks.Add(task.id, cloneTasks ? task.Clone() : task);
    }
    foreach ( STask task in m_Achievements )
    {
      task.type = STask.ETaskType.ACHIEVEMENT;
      task.active = false;
      task.complete = false;
      task.progress = 0f;
      m_IndexedTasks.Add(task.id, cloneTasks ? task.Clone() : task);
    }
    foreach ( STask task in m_Tricks )
    {
      task.type = STask.ETaskType.TRICK;
      // Tricks start active, while goals wait for the selection below and achievements wait for
      // UpdateAchievements.
      task.active = true;
      task.complete = false;
      task.progress = 0f;
      m_IndexedTasks.Add(task.id, cloneTasks ? task.Clone() : task);
    }
    
    // Must run after the table is filled, because it only updates ids already present, and before
    // goal selection, so that goals saved as complete are passed over.
    LoadTasks();
    
    // Select up to max number of goals to be active at the beginning
    int numGoalsActive = 0;
    foreach ( KeyValuePair<int, STask> kvp in m_IndexedTasks )
    {
      if ( kvp.Value.type == STask.ETaskType.GOAL )
      {
        // Example: with m_MaxActiveGoals 3 and goals 1 to 5 where goal 2 is complete, goals 1, 3
        // and 4 become active and goals 2 and 5 stay inactive.
        if ( kvp.Value.debugForce || (numGoalsActive < m_MaxActiveGoals && !kvp.Value.complete ))
        {
          kvp.Value.active = true;
          numGoalsActive++;
        }
        else
        {
          kvp.Value.active = false;
        }
      }
    }
    // Passing false syncs achievement state without broadcasting "TaskNeedsRefresh".
    UpdateAchievements(false); // Update achievements state
  }

  private void OnEnable()
  {
    // The table is rebuilt on every enable, so all in-memory state is reset before the saved
    // progress is reapplied.
    InitializeTasksSystem(false);
    
    Messenger.AddListener(gameObject, "Restart", OnRestart);
    // Both load messages run the same handler, so achievement state is resynced whichever one
    // arrives.
    Messenger.AddListener(gameObject, "AchievementsLoaded", OnPlayerAchievementsLoaded);
    Messenger.AddListener(gameObject, "PlayerAchievementsLoaded", OnPlayerAchievementsLoaded);
    Messenger.AddListener(gameObject, "PlayerLoggedOut", OnPlayerLoggedOut);
    // The query handlers below take ref arguments and answer by writing into them.
    Messenger<int, bool>.AddListener(gameObject, "IsTaskActive", OnIsTaskActive);
    Messenger<int, float>.AddListener(gameObject, "GetTaskProgress", OnGetTaskProgress);
    Messenger<int, STask>.AddListener(gameObject, "GetTask", OnGetTask);
    Messenger<int, int>.AddListener(gameObject, "GetTaskByGoalIndex", OnGetTaskByGoalIndex);
    Messenger<int>.AddListener(gameObject, "GetTotalGoalScore", OnGetTotalGoalScore);
    Messenger<int, float>.AddListener(gameObject, "TaskUpdate", OnTaskUpdate);
    Messenger<float, int>.AddListener(gameObject, "GameOver", OnGameOver);
    Messenger<bool>.AddListener(gameObject, "PauseWorld", OnPauseWorld);
  }

  private void OnDisable()
  {
    Messenger.RemoveListener(gameObject, "Restart", OnRestart);
    Messenger.RemoveListener(gameObject, "AchievementsLoaded", OnPlayerAchievementsLoaded);
    Messenger.RemoveListener(gameObject, "PlayerAchievementsLoaded", OnPlayerAchievementsLoaded);
    Messenger.RemoveListener(gameObject, "PlayerLoggedOut", OnPlayerLoggedOut);
    Messenger<int, bool>.RemoveListener(gameObject, "IsTaskActive", OnIsTaskActive);
    Messenger<int, float>.RemoveListener(gameObject, "GetTaskProgress", OnGetTaskProgress);
    Messenger<int, STask>.RemoveListener(gameObject, "GetTask", OnGetTask);
    Messenger<int, int>.RemoveListener(gameObject, "GetTaskByGoalIndex", OnGetTaskByGoalIndex);
    Messenger<int>.RemoveListener(gameObject, "GetTotalGoalScore", OnGetTotalGoalScore);
    Messenger<int, float>.RemoveListener(gameObject, "TaskUpdate", OnTaskUpdate);
    Messenger<float, int>.RemoveListener(gameObject, "GameOver", OnGameOver);
    Messenger<bool>.RemoveListener(gameObject, "PauseWorld", OnPauseWorld);
  }
  
  /// <summary>
  /// Persistent tasks are left as they are. Non-persistent tricks are reset and made active again
  /// even if complete, while non-persistent goals and achievements are reset only when not yet
  /// complete, so finished ones stay finished.
  /// </summary>
  private void OnRestart()
  {
    foreach ( KeyValuePair<int, STask> kvp in m_IndexedTasks )
    {
      if ( !kvp.Value.persist )
      {
        if ( kvp.Value.type == STask.ETaskType.TRICK || !kvp.Value.complete )
        {
          kvp.Value.complete = false;
          kvp.Value.progress = 0f;
          // Completing made a trick inactive; it takes updates again.
          if ( kvp.Value.type == STask.ETaskType.TRICK )
            kvp.Value.active = true;
        }
      }
    }
  }
  
  private void OnPlayerAchievementsLoaded()
  {
    UpdateAchievements(true);
  }
  
  /// <summary>
  /// Only achievements are switched off; their progress and complete flags are kept, and goals and
  /// tricks are not touched.
  /// </summary>
  private void OnPlayerLoggedOut()
  {
    foreach ( KeyValuePair<int, STask> kvp in m_IndexedTasks )
    {
      if ( kvp.Value.type == STask.ETaskType.ACHIEVEMENT )
      {
        kvp.Value.active = false;
      }
    }
  }
  
  private bool IsTaskActive(STask Task)
  {
    return Task.active;
  }
  
  /// <summary>
  /// An unknown id reports inactive.
  /// </summary>
  private bool IsTaskActive(int Task)
  {
    STask task;
    if ( m_IndexedTasks.TryGetValue( Task, out task ) )
    {
      return IsTaskActive(task);
    }
    return false;
  }

  private void OnIsTaskActive(ref int Task, ref bool Active)
  {
    Active = IsTaskActive(Task);
  }

  /// <summary>
  /// An unknown id answers 0.
  /// </summary>
  private void OnGetTaskProgress(ref int Task, ref float Progress)
  {
    STask task;
    if ( m_IndexedTasks.TryGetValue( Task, out task ) )
    {
      Progress = task.progress;
    }
    else
    {
      Progress = 0f;
    }
  }
  
  /// <summary>
  /// On a hit, TaskObj is replaced by the table's own object, so a caller that changes it changes
  /// the live task. On a miss, placeholder text is written into the caller's object, so the caller
  /// must pass a non-null one.
  /// </summary>
  private void OnGetTask(ref int Task, ref STask TaskObj)
  {
    STask task;
    if (!m_IndexedTasks.TryGetValue(Task, out task))
    {
      Debug.LogWarning("Can't find ID:" + Task);
      TaskObj.name = "Unknown";
      TaskObj.description = string.Empty;
      TaskObj.iconPrefab = null;
    }
    else
    {
      TaskObj = task;
    }
  }

  /// <summary>
  /// GoalIndex is 1-based and counts incomplete goals in id order, whether active or not; -1 means
  /// there is no such goal. Example: with incomplete goals 4, 7 and 9, index 2 gives 7.
  /// </summary>
  private void OnGetTaskByGoalIndex(ref int GoalIndex, ref int Task)
  {
    Task = -1;
    int curGoal = 1;
    foreach ( KeyValuePair<int, STask> kvp in m_IndexedTasks )
    {
      if ( kvp.Value.type == STask.ETaskType.GOAL && !kvp.Value.complete )
      {
        if ( curGoal == GoalIndex )
        {
          Task = kvp.Key;
          break;
        }
        curGoal++;
      }
    }
  }

  private void OnGetTotalGoalScore(ref int score)
  {
    score = m_TotalGoalScore;
  }
  
  /// <summary>
  /// Progress is a percentage. The update is dropped when TaskSystem.s_Enabled is false, the id is
  /// unknown or the task is inactive; completing a task makes it inactive, so it completes only
  /// once until it is reset.
  /// </summary>
  private void OnTaskUpdate(ref int Task, ref float Progress)
  {
    if ( !TaskSystem.s_Enabled )
    {
      return;
    }
    
    STask task;
    if ( m_IndexedTasks.TryGetValue( Task, out task ) )
    {
      if ( !IsTaskActive(task) )
        return;

      task.progress = Progress;

			// A persistent task with any progress is saved on every update, not only on
			// completion.
			bool save = (task.persist && task.progress > float.Epsilon);
      // Completion needs Progress to compare equal to 100 under Utilities.AreFloatsEqual; values
      // clearly off 100 just store the progress.
      if (Utilities.AreFloatsEqual(Progress, 100f) )
      {
        task.complete = true;
        // Deactivating the task is what blocks further updates to it; for tricks, OnRestart makes
        // them active again.
        task.active = false;
        
        if ( task.type == STask.ETaskType.TRICK )
        {
          Messenger<int, string>.BroadcastToAllListeners("AddBonus", ref task.score, ref task.name);
        }
        else if ( task.type == STask.ETaskType.ACHIEVEMENT )
        {
          ReportAchievement(task);
          Messenger<string>.BroadcastToAllListeners("ShowAchievement", ref task.name);
          save = true;
        }
        else if ( task.type == STask.ETaskType.GOAL )
        {
          // The goal message carries the id, the old total and the new total, and the field is
          // changed only after the broadcast. Example: a total of 50 and a score of 20 sends 50
          // and 70.
          int Score = m_TotalGoalScore + task.score;
          Messenger<int, int, int>.BroadcastToAllListeners("GoalComplete", ref task.id, ref m_TotalGoalScore, ref Score);
          m_TotalGoalScore = Score;
          save = true;
        }
      }
      else if (save && task.type == STask.ETaskType.ACHIEVEMENT && (!task.reportPeriodic))
      {
        // Partial progress of a persistent achievement is reported at once unless reportPeriodic
        // is set.
        ReportAchievement(task);
      }
      
      if (save)
      {
        SaveTasks();
      }
    }
  }
  
  private void OnGameOver(ref float DistanceTraveled, ref int numNuts)
  {
    // Refills the active goals up to the limit after each game; goals completed during the run are
    // now inactive, so later incomplete goals take their places.
    ActivateNextGoal();
    Messenger.BroadcastToAllListeners("GoalsUpdated");
  }
  
  private void OnPauseWorld(ref bool Pause)
  {
    if ( Pause )
    {
      // Partial achievement progress is submitted only when pausing, not when resuming.
      SubmitInProgressAchievements();
    }
  }

  /// <summary>
  /// Writes comma-separated id:progress pairs such as "3:100,8:40" for persistent tasks with
  /// progress and for completed goals and achievements. Completed non-persistent tricks and partial
  /// non-persistent progress are not stored.
  /// </summary>
  private void SaveTasks()
  {
    string value = string.Empty;
    foreach ( KeyValuePair<int, STask> kvp in m_IndexedTasks )
    {
      if ((kvp.Value.persist && kvp.Value.progress > float.Epsilon) ||
				(kvp.Value.type == STask.ETaskType.GOAL && kvp.Value.complete) ||
				(kvp.Value.type == STask.ETaskType.ACHIEVEMENT && kvp.Value.complete))
      {
        if ( value.Length > 0 )
        {
          value += ",";
        }
        value += kvp.Value.id + ":" + kvp.Value.progress;
      }
    }
    Utilities.Save("Tasks", value);
  }
  
  /// <summary>
  /// Parses the string written by SaveTasks after resetting the goal total. Ids missing from the
  /// table are skipped, and pairs without exactly one colon are logged and skipped. Each entry at
  /// 100 is marked complete and inactive, and completed goals add their score to the total.
  /// </summary>
  private void LoadTasks()
  {
    m_TotalGoalScore = 0;
    if (PlayerPrefs.HasKey("Tasks"))
    {
      string value = Utilities.Load<string>("Tasks");
      if ( value != null && value.Length > 0 )
      {
        string[] tasks = value.Split(',');
        foreach ( string task in tasks )
        {
          string[] data = task.Split(':');
          if ( data.Length != 2 )
          {
            Debug.LogError("Read Task without 2 numbers (" + task + ")" );
            continue;
          }
          int TaskID = System.Convert.ToInt32(data[0]);
          float TaskProgress = (float)System.Convert.ToDouble(data[1]);
          STask loadedTask;
          if ( m_IndexedTasks.TryGetValue(TaskID, out loadedTask) )
          {
			      loadedTask.progress = TaskProgress;
            if ( Utilities.AreFloatsEqual(TaskProgress, 100f) )
            {
              loadedTask.complete = true;
              loadedTask.active = false;
              if (loadedTask.type == STask.ETaskType.GOAL)
              {
                m_TotalGoalScore += loadedTask.score;
              }
            }
          }
        }
      }
    }
  }
  
  /// <summary>
  /// Walks incomplete goals in id order and activates the first m_MaxActiveGoals of them. Goals
  /// that are already active count toward the limit, and no goal is deactivated. With a limit of 0
  /// or less, the first incomplete goal is still activated.
  /// </summary>
  private void ActivateNextGoal()
  {
    int CurrentActive = 0;
    foreach ( KeyValuePair<int, STask> kvp in m_IndexedTasks )
    {
      if ( kvp.Value.type == STask.ETaskType.GOAL && !kvp.Value.complete )
      {
        if ( !kvp.Value.active )
        {
          kvp.Value.active = true;
        }
        CurrentActive++;
        if ( CurrentActive >= m_MaxActiveGoals )
        {
          break;
        }
      }
    }
  }

  /// <summary>
  /// If either service is available, GameCenterInterface data is used once both of its lists have
  /// arrived, otherwise OpenFeintInterface player data is used if it has arrived. If neither
  /// service is available, each achievement is active until it is complete. Returns whether any
  /// task's stored state changed.
  /// </summary>
  private bool UpdateAchievements(bool sendRefresh)
  {
    bool anyUpdated = false;
    if ( GameCenterInterface.IsAvailable() || OpenFeintInterface.IsAvailable() )
    {
      if ( GameCenterInterface.m_ReceivedAchievements && GameCenterInterface.m_ReceivedPlayerAchievements )
      {
        foreach ( KeyValuePair<int, STask> kvp in m_IndexedTasks )
        {
          STask task = kvp.Value;
          if ( task.type == STask.ETaskType.ACHIEVEMENT )
          {
            GameCenterAchievementMetadata achievement;
            if ( GameCenterInterface.m_Achievements.TryGetValue( task.id.ToString(), out achievement ) )
            {
              if ( UpdateIndividualAchievement(task.id.ToString(), task, GameCenterInterface.m_PlayerAchievements, sendRefresh) )
              {
                anyUpdated = true;
              }
            }
            else
            {
              // An achievement whose id has no GameCenterInterface metadata is switched off.
              task.active = false;
            }
          }
        }
      }
      else if ( OpenFeintInterface.m_ReceivedPlayerAchievements )
      {
        // Also reached while GameCenterInterface data has not fully arrived.
        foreach ( KeyValuePair<int, STask> kvp in m_IndexedTasks )
        {
          STask task = kvp.Value;
          if ( task.type == STask.ETaskType.ACHIEVEMENT )
          {
            if ( UpdateIndividualAchievement(task.openFeintID.ToString(), task, OpenFeintInterface.m_PlayerAchievements, sendRefresh) )
            {
              anyUpdated = true;
            }
          }
        }
      }
    }
    else
    {
      foreach ( KeyValuePair<int, STask> kvp in m_IndexedTasks )
      {
        STask task = kvp.Value;
        if ( task.type == STask.ETaskType.ACHIEVEMENT )
        {
          task.active = !task.complete;
        }
      }
    }
    return anyUpdated;
  }
  
  /// <summary>
  /// Copies the player's percentage and completed flag into the task when the whole-number part of
  /// the progress or the completed flag differs. A missing entry counts as 0 and not completed.
  /// Example: local 40.7 against remote 40.2 both floor to 40, so nothing changes. Active is set
  /// from completed in either case.
  /// </summary>
  private bool UpdateIndividualAchievement(string id, STask task, Dictionary<string, GameCenterAchievement> playerAchievements, bool sendRefresh)
  {
    bool updated = false;

    float progress = 0;
    bool completed = false;
    GameCenterAchievement achievement;
    if ( playerAchievements.TryGetValue(id, out achievement ) )
    {
      progress = achievement.percentComplete;
      completed = achievement.completed;
    }
    
    if ( Mathf.FloorToInt(task.progress) != Mathf.FloorToInt(progress) || task.complete != completed )
    {
      task.progress = progress;
      task.complete = completed;
      updated = true;
      if (sendRefresh)
      {
        int TaskID = task.id;
        Messenger<int>.BroadcastToAllListeners("TaskNeedsRefresh", ref TaskID);
      }
    }
    task.active = !completed;
    
    return updated;
  }

  /// <summary>
  /// Reports each active, persistent achievement with progress above 0.
  /// </summary>
  private void SubmitInProgressAchievements()
  {
    foreach ( KeyValuePair<int, STask> kvp in m_IndexedTasks )
    {
      STask task = kvp.Value;
      if ( task.type == STask.ETaskType.ACHIEVEMENT && task.active && task.persist && task.progress > 0 )
      {
        ReportAchievement(task);
      }
    }
  }
  
  /// <summary>
  /// Sends the same progress to both interfaces, using id for one and openFeintID for the other.
  /// </summary>
  private void ReportAchievement(STask task)
  {
    GameCenterInterface.ReportAchievement(task.id.ToString(), task.progress);
    OpenFeintInterface.UpdateAchievement(task.openFeintID, task.progress);
  }
}
