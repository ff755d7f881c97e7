// Stand-in for the engine: the frame loop and the scenes, and the calls the host makes to drive
// them. The host registers a builder for each scene by name and runs frames one at a time on a
// simulated clock, so runs repeat.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Engine
	{
		static List<GameObject> s_Objects = new List<GameObject>();
		static Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static List<KeyValuePair<string, AsyncOperation>> s_Loads = new List<KeyValuePair<string, AsyncOperation>>();
		static List<Component> s_Deferred = new List<Component>();
		static HashSet<Component> s_DeferredSet = new HashSet<Component>();
		static Dictionary<Renderer, bool> s_Visible = new Dictionary<Renderer, bool>();
		static int s_DeferDepth;
		static float s_FixedTime;
		static bool s_QuitRequested;
		static bool s_Quit;

		/// <summary>
		/// Length of a frame on the simulated clock.
		/// </summary>
		public static float FrameTime = 1.0f / 30.0f;

		public static bool QuitRequested
		{
			get { return s_QuitRequested; }
		}

		internal static void RequestQuit()
		{
			s_QuitRequested = true;
		}

		public static void RegisterScene(string name, Action build)
		{
			s_Scenes[name] = build;
		}

		/// <summary>
		/// An object that is an asset, as a prefab is: never woken, updated or found, and kept
		/// across loads. Instantiate makes live copies of it.
		/// </summary>
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			go.m_Asset = true;
			go.m_KeepOnLoad = true;
			return go;
		}

		/// <summary>
		/// Loads a scene at once, as the start of the application does.
		/// </summary>
		public static void Load(string name)
		{
			Application.LoadLevel(name);
			ProcessLoads();
		}

		/// <summary>
		/// Every live object of the scenes that are loaded, in the order they were made.
		/// </summary>
		public static List<GameObject> SceneObjects()
		{
			List<GameObject> live = new List<GameObject>();
			foreach (GameObject go in s_Objects)
			{
				if (!go.m_Destroyed && !go.IsAsset)
					live.Add(go);
			}
			return live;
		}

		internal static void Register(GameObject go)
		{
			s_Objects.Add(go);
		}

		internal static bool IsDeferred(Component c)
		{
			return s_DeferredSet.Contains(c);
		}

		/// <summary>
		/// Awake and OnEnable for new components, after a whole scene or copy is made.
		/// </summary>
		internal static void Wake(List<Component> components)
		{
			if (s_DeferDepth > 0)
			{
				s_Deferred.AddRange(components);
				foreach (Component c in components)
					s_DeferredSet.Add(c);
				return;
			}
			foreach (Component c in components)
				c.RefreshState();
		}

		static void BeginDefer()
		{
			s_DeferDepth++;
		}

		static void EndDefer()
		{
			if (--s_DeferDepth > 0)
				return;
			List<Component> woken = new List<Component>(s_Deferred);
			s_Deferred.Clear();
			s_DeferredSet.Clear();
			foreach (Component c in woken)
				c.RefreshState();
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in s_Objects)
			{
				if (go.m_Destroyed || !go.m_Active)
					continue;
				foreach (Component c in go.m_Components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.m_Awoken)
						list.Add(mb);
				}
			}
			return list;
		}

		static void Send(List<MonoBehaviour> behaviours, string message, bool onlyEnabled, params object[] args)
		{
			foreach (MonoBehaviour mb in behaviours)
			{
				if (mb.m_Destroyed || !mb.m_GameObject.m_Active || (onlyEnabled && !mb.m_On))
					continue;
				mb.SendEngineMessage(message, args);
			}
		}

		/// <summary>
		/// Sends an engine message (OnApplicationQuit, OnApplicationPause) to every script.
		/// </summary>
		static void SendToAll(string message, params object[] args)
		{
			Send(Behaviours(), message, false, args);
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.m_On && !mb.m_Started && !mb.m_Destroyed)
					mb.CallStart();
			}
		}

		internal static void RunCoroutineStep(Coroutine c)
		{
			try
			{
				c.Step();
			}
			catch (Exception e)
			{
				c.m_Done = true;
				Debug.LogException(e);
			}
			if (c.m_Done)
				c.m_Owner.m_Coroutines.Remove(c);
		}

		public static void Frame()
		{
			Frame(FrameTime);
		}

		/// <summary>
		/// One frame: fixed steps with physics, Update, coroutines, Invoke, animation, LateUpdate,
		/// OnGUI, then the destroys and scene loads that are due.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			Time.s_FrameCount++;
			Time.s_Time += deltaTime;
			RunStarts();
			while (s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-5f)
			{
				s_FixedTime += Time.fixedDeltaTime;
				Time.s_DeltaTime = Time.fixedDeltaTime;
				Send(Behaviours(), "FixedUpdate", true);
				Physics.Step(Time.fixedDeltaTime);
			}
			Time.s_DeltaTime = deltaTime;

			RunStarts();
			Send(Behaviours(), "Update", true);

			List<MonoBehaviour> behaviours = Behaviours();
			foreach (MonoBehaviour mb in behaviours)
			{
				foreach (Coroutine c in mb.m_Coroutines.ToArray())
				{
					if (!mb.m_Destroyed && mb.m_GameObject.m_Active && c.Ready())
						RunCoroutineStep(c);
				}
			}
			foreach (MonoBehaviour mb in behaviours)
			{
				foreach (KeyValuePair<string, float> invoke in mb.m_Invokes.ToArray())
				{
					if (invoke.Value > Time.s_Time + 1e-5f || mb.m_Destroyed || !mb.m_Invokes.Remove(invoke))
						continue;
					if (mb.HasMessage(invoke.Key))
						mb.SendEngineMessage(invoke.Key);
					else
						Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + invoke.Key + " couldn't be called.");
				}
			}
			foreach (GameObject go in SceneObjects())
			{
				Animation animation = go.m_Active ? go.GetComponent<Animation>() : null;
				if (animation != null)
					animation.Advance(deltaTime);
			}

			RunStarts();
			Send(Behaviours(), "LateUpdate", true);
			SendVisibility();
			Send(Behaviours(), "OnGUI", true);
			GUI.s_Tapped.Clear();
			Input.EndFrame();

			foreach (KeyValuePair<Object, float> pending in s_Destroys.ToArray())
			{
				if (pending.Value <= Time.s_Time + 1e-5f)
				{
					s_Destroys.Remove(pending);
					DestroyNow(pending.Key);
				}
			}
			ProcessLoads();
			if (s_QuitRequested && !s_Quit)
				Quit();
		}

		/// <summary>
		/// Runs frames until the simulated clock has moved on by the given seconds.
		/// </summary>
		public static void Run(float seconds)
		{
			float end = Time.s_Time + seconds;
			while (Time.s_Time < end - 1e-4f && !s_QuitRequested)
				Frame();
		}

		static void SendVisibility()
		{
			foreach (GameObject go in SceneObjects())
			{
				foreach (Renderer r in go.GetComponents<Renderer>())
				{
					bool visible = r.isVisible;
					bool was;
					s_Visible.TryGetValue(r, out was);
					if (was == visible)
						continue;
					s_Visible[r] = visible;
					Send(new List<MonoBehaviour>(go.GetComponents<MonoBehaviour>()), visible ? "OnBecameVisible" : "OnBecameInvisible", false);
				}
			}
		}

		internal static void QueueDestroy(Object obj, float when)
		{
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, when));
		}

		/// <summary>
		/// OnDisable and OnDestroy for the object's scripts, children first, then the object goes.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.m_Children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.m_Components.ToArray())
					DestroyComponent(c);
				go.m_Destroyed = true;
				go.transform.AttachTo(null);
				s_Objects.Remove(go);
				return;
			}
			Component component = obj as Component;
			if (component != null && !(component is Transform))
			{
				DestroyComponent(component);
				component.m_GameObject.m_Components.Remove(component);
			}
			else if (component == null)
				obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.m_On)
				{
					mb.m_On = false;
					mb.SendEngineMessage("OnDisable");
				}
				mb.StopAllCoroutines();
				mb.CancelInvoke();
				if (mb.m_Awoken)
					mb.SendEngineMessage("OnDestroy");
			}
			c.m_Destroyed = true;
			Renderer r = c as Renderer;
			if (r != null)
				s_Visible.Remove(r);
		}

		internal static AsyncOperation QueueLoad(string name, bool additive)
		{
			AsyncOperation op = new AsyncOperation();
			op.m_Additive = additive;
			s_Loads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
			return op;
		}

		internal static bool IsLoading
		{
			get { return s_Loads.Count > 0; }
		}

		static void ProcessLoads()
		{
			while (s_Loads.Count > 0)
			{
				KeyValuePair<string, AsyncOperation> load = s_Loads[0];
				s_Loads.RemoveAt(0);
				Action build;
				if (!s_Scenes.TryGetValue(load.Key, out build))
				{
					Debug.LogError("Level '" + load.Key + "' (-1) couldn't be loaded because it has not been added to the build settings.");
					load.Value.m_Done = true;
					continue;
				}
				if (!load.Value.m_Additive)
				{
					foreach (GameObject go in SceneObjects())
					{
						if (go.transform.m_Parent == null && !go.m_KeepOnLoad)
							DestroyNow(go);
					}
					Application.s_LoadedLevelName = load.Key;
				}
				BeginDefer();
				try
				{
					build();
				}
				finally
				{
					EndDefer();
				}
				load.Value.m_Done = true;
			}
		}

		/// <summary>
		/// What the device does as the application goes to the background (true) and comes back
		/// (false).
		/// </summary>
		public static void Pause(bool paused)
		{
			SendToAll("OnApplicationPause", paused);
		}

		/// <summary>
		/// What the end of the application does: OnApplicationQuit, every object destroyed, and
		/// PlayerPrefs written.
		/// </summary>
		public static void Quit()
		{
			s_QuitRequested = true;
			s_Quit = true;
			SendToAll("OnApplicationQuit");
			foreach (GameObject go in SceneObjects())
			{
				if (go.transform.m_Parent == null)
					DestroyNow(go);
			}
			PlayerPrefs.Save();
		}

		/// <summary>
		/// A fresh start of the application: no objects, scenes, time or input, the random numbers
		/// from their start; PlayerPrefs read again from their file.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.transform.m_Parent == null)
					DestroyNow(go);
			}
			s_Objects.Clear();
			s_Scenes.Clear();
			s_Destroys.Clear();
			s_Loads.Clear();
			s_Visible.Clear();
			s_FixedTime = 0.0f;
			s_QuitRequested = false;
			s_Quit = false;
			Physics.Reset();
			Time.s_Time = 0.0f;
			Time.s_DeltaTime = 0.0f;
			Time.s_FrameCount = 0;
			Random.seed = 0;
			Application.Reset();
			Input.Reset();
			PlayerPrefs.Load();
		}
	}
}
