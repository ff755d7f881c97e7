/*
 * Holds the global switch that makes the task listener ignore updates. On Awake, unless a
 * TaskListener is already here, it adds a copy of each MonoBehaviour on m_TasksPrefab to this
 * object and sets each copy's public fields to the prefab's values by reflection.
 */
using UnityEngine;
using System.Reflection;

public class TaskSystem : MonoBehaviour {
  public static bool s_Enabled = true;
  public static void EnableTasks( bool Enabled )
  {
    s_Enabled = Enabled;
  }
  public GameObject m_TasksPrefab;
	
	public void Awake()
	{
		if( ( null != m_TasksPrefab ) && ( null == gameObject.GetComponent<TaskListener>() ) )
		{
			MonoBehaviour[] behaviours = m_TasksPrefab.GetComponents<MonoBehaviour>();
			foreach( MonoBehaviour behaviour in behaviours )
    	{
				Component cloned = gameObject.AddComponent( behaviour.GetType() );
				FieldInfo[] fields = behaviour.GetType().GetFields();
				foreach( FieldInfo field in fields )
				{
					// GetFields returns only public fields, so private state is not copied, and
					// reference-typed values such as the task arrays are assigned as references
					// rather than duplicated.
					field.SetValue( cloned, field.GetValue( behaviour ) );
				}
    	}
		}
	}
}
