// Stand-in for the engine: Component, Behaviour and MonoBehaviour. Engine messages (Awake, OnEnable,
// Start, Update, ...) are found on each script by name, private ones too, and called by the frame
// loop in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Component forwards its name, tag, transform and component look-ups to its GameObject, and a
	/// change of Behaviour.enabled calls RefreshState. On a MonoBehaviour that is not destroyed, an
	/// asset or deferred by Engine, RefreshState sends Awake once the object is active, then
	/// OnEnable or OnDisable as the script turns on or off, and stops the coroutines of an inactive
	/// object. Messages are found by name through reflection on the script's own types below
	/// MonoBehaviour, the first method of that name winning, and cached per type, misses too. A
	/// coroutine keeps a stack of iterators; StartCoroutine hands its first step to Engine at once,
	/// and Ready lets it step at most once a frame, after its wait ends.
	/// </summary>
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;
		[NonSerialized] internal bool m_Awoken;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject.transform; }
		}

		public override string name
		{
			get { return m_GameObject.name; }
			set { m_GameObject.name = value; }
		}

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		/// <summary>
		/// Called when the object's active flag or the component's enabled flag changes.
		/// </summary>
		internal virtual void RefreshState()
		{
			if (!m_Awoken && m_GameObject.m_Active && !m_Destroyed && !m_GameObject.IsAsset)
				m_Awoken = true;
		}
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				RefreshState();
			}
		}
	}

	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	/// <summary>
	/// A running coroutine: a stack of iterators, the top one running, and what it waits on.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal string m_Name;
		internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal float m_WaitUntil;
		internal int m_StepFrame;
		internal bool m_Done;

		internal bool Ready()
		{
			if (m_Done || m_StepFrame == Time.frameCount)
				return false;
			if (m_Wait == null)
				return true;
			if (m_Wait is WaitForSeconds)
				return Time.time >= m_WaitUntil;
			if (m_Wait is WWW)
				return ((WWW)m_Wait).isDone;
			if (m_Wait is AsyncOperation)
				return ((AsyncOperation)m_Wait).isDone;
			if (m_Wait is Coroutine)
				return ((Coroutine)m_Wait).m_Done;
			return true;
		}

		/// <summary>
		/// Runs until the next wait. A yielded iterator runs nested, at once, as its own step.
		/// </summary>
		internal void Step()
		{
			m_StepFrame = Time.frameCount;
			m_Wait = null;
			while (m_Stack.Count > 0)
			{
				IEnumerator top = m_Stack.Peek();
				if (!top.MoveNext())
				{
					m_Stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					m_Stack.Push((IEnumerator)current);
					continue;
				}
				m_Wait = current;
				if (current is WaitForSeconds)
					m_WaitUntil = Time.time + ((WaitForSeconds)current).m_Seconds;
				return;
			}
			m_Done = true;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		static Dictionary<Type, Dictionary<string, MethodInfo>> s_Messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		[NonSerialized] internal bool m_On;
		[NonSerialized] internal bool m_Started;
		[NonSerialized] internal List<Coroutine> m_Coroutines = new List<Coroutine>();
		[NonSerialized] internal List<KeyValuePair<string, float>> m_Invokes = new List<KeyValuePair<string, float>>();

		internal static MethodInfo FindMessage(Type type, string message)
		{
			Dictionary<string, MethodInfo> messages;
			if (!s_Messages.TryGetValue(type, out messages))
			{
				messages = new Dictionary<string, MethodInfo>();
				s_Messages[type] = messages;
			}
			MethodInfo method;
			if (messages.TryGetValue(message, out method))
				return method;
			for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == message)
					{
						method = m;
						break;
					}
				}
			}
			messages[message] = method;
			return method;
		}

		/// <summary>
		/// Calls the engine message if the script has it; returns what it returned.
		/// </summary>
		internal object SendEngineMessage(string message, params object[] args)
		{
			MethodInfo method = FindMessage(GetType(), message);
			if (method == null)
				return null;
			object[] callArgs = method.GetParameters().Length == 0 ? null : args;
			try
			{
				return method.Invoke(this, callArgs);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal bool HasMessage(string message)
		{
			return FindMessage(GetType(), message) != null;
		}

		internal override void RefreshState()
		{
			if (m_Destroyed || m_GameObject.IsAsset || Engine.IsDeferred(this))
				return;
			if (!m_Awoken && m_GameObject.m_Active)
			{
				m_Awoken = true;
				SendEngineMessage("Awake");
			}
			bool on = m_Awoken && enabled && m_GameObject.m_Active && !m_Destroyed;
			if (on && !m_On)
			{
				m_On = true;
				SendEngineMessage("OnEnable");
			}
			else if (!on && m_On)
			{
				m_On = false;
				SendEngineMessage("OnDisable");
			}
			if (!m_GameObject.m_Active)
				StopAllCoroutines();
		}

		internal void CallStart()
		{
			m_Started = true;
			object result = SendEngineMessage("Start");
			if (result is IEnumerator)
				StartCoroutine((IEnumerator)result);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = FindMessage(GetType(), methodName);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
			return StartCoroutine((IEnumerator)method.Invoke(this, args), methodName);
		}

		Coroutine StartCoroutine(IEnumerator routine, string name)
		{
			if (!m_GameObject.m_Active)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.m_Owner = this;
			c.m_Name = name;
			c.m_Stack.Push(routine);
			m_Coroutines.Add(c);
			Engine.RunCoroutineStep(c);
			return c;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in m_Coroutines)
				c.m_Done = true;
			m_Coroutines.Clear();
		}

		public void Invoke(string methodName, float time)
		{
			m_Invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time));
		}

		public void CancelInvoke()
		{
			m_Invokes.Clear();
		}

		public void CancelInvoke(string methodName)
		{
			m_Invokes.RemoveAll(i => i.Key == methodName);
		}

		public bool IsInvoking()
		{
			return m_Invokes.Count > 0;
		}

		public bool IsInvoking(string methodName)
		{
			return m_Invokes.Exists(i => i.Key == methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
