// Stand-in for the engine: GameObject. As in the engine's 3.x line, each object has its own active
// flag; SetActiveRecursively sets a whole tree.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Each GameObject keeps its components in a list whose first entry is its Transform, and
	/// registers itself with Engine when constructed. Components added through AddComponent are
	/// then passed to Engine.Wake, which holds them back while a scene build is running. Lookups
	/// skip destroyed components. Find sees only active scene objects and never prefab trees, and
	/// the children searches skip inactive objects unless asked.
	/// </summary>
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> m_Components = new List<Component>();
		[NonSerialized] internal bool m_Active = true;
		[NonSerialized] internal bool m_KeepOnLoad;
		[NonSerialized] internal bool m_Asset;
		[NonSerialized] Transform m_Transform;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Engine.Register(this);
			foreach (Type t in components)
				AddComponent(t);
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>
		/// Prefabs are assets: they are never woken, updated or found.
		/// </summary>
		internal bool IsAsset
		{
			get { return transform.root.gameObject.m_Asset; }
		}

		public bool active
		{
			get { return m_Active; }
			set
			{
				if (m_Active == value)
					return;
				m_Active = value;
				RefreshComponents();
			}
		}

		public void SetActiveRecursively(bool state)
		{
			m_Active = state;
			RefreshComponents();
			foreach (Transform child in transform.m_Children.ToArray())
				child.gameObject.SetActiveRecursively(state);
		}

		internal void RefreshComponents()
		{
			foreach (Component c in m_Components.ToArray())
				c.RefreshState();
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.m_Active && go.name == name)
					return go;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component c = AddComponentUnwoken(componentType);
			Engine.Wake(new List<Component> { c });
			return c;
		}

		internal Component AddComponentUnwoken(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Cloner.InitFields(c, 0);
			c.m_GameObject = this;
			m_Components.Add(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
					return c;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
			{
				if (c.GetType().Name == type && !c.m_Destroyed)
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in m_Components)
			{
				if (c is T && !c.m_Destroyed)
					found.Add((T)(object)c);
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>(false);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		/// <summary>
		/// This object first, then its children depth first; inactive objects only when asked.
		/// </summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(transform, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> found)
		{
			if (includeInactive || t.gameObject.m_Active)
				found.AddRange(t.gameObject.GetComponents<T>());
			foreach (Transform child in t.m_Children)
				Collect(child, includeInactive, found);
		}
	}
}
