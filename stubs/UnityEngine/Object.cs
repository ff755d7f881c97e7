// Stand-in for the engine: the base of every engine object, with Instantiate, Destroy and the
// finders. A destroyed object compares equal to null, as the scripts expect.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextID = 1;

		[NonSerialized] internal int m_InstanceID = s_NextID++;
		[NonSerialized] internal bool m_Destroyed;
		[NonSerialized] string m_Name = string.Empty;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public override bool Equals(object other)
		{
			return other is Object && this == (Object)other;
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		/// <summary>
		/// The object goes at the end of the frame, or after t seconds.
		/// </summary>
		public static void Destroy(Object obj, float t = 0.0f)
		{
			if (IsNull(obj))
				return;
			Engine.QueueDestroy(obj, Time.time + t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj))
				return;
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go == null && obj is Component)
				go = ((Component)obj).gameObject;
			if (go != null)
				go.transform.root.gameObject.m_KeepOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, position, rotation);
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// Components of active scene objects, or the active scene objects themselves.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.active)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.m_Components)
				{
					if (type.IsInstanceOfType(c))
						found.Add(c);
				}
			}
			Array typed = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				typed.SetValue(found[i], i);
			return (Object[])typed;
		}
	}

	/// <summary>
	/// Copies an object tree. Scripts keep the values of their public and [SerializeField] fields,
	/// the engine's own components keep all their state, and references into the tree are
	/// re-pointed at the copies. Other fields keep the values their constructors give.
	/// </summary>
	static class Cloner
	{
		const int MaxDepth = 8;
		static Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject;
			if (original is Component)
				source = ((Component)original).gameObject;
			// Anything that is neither a GameObject nor a Component comes back as the same
			// instance here, and a null original gives null; Unity's Instantiate copies other
			// objects such as ScriptableObjects and materials, and throws an ArgumentException
			// when the original is null.
			if (source == null)
				return original;

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> created = new List<Component>();
			GameObject copy = CopyTree(source, null, map, created);
			copy.name = source.name + "(Clone)";

			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map, 0);
			}
			if (position.HasValue)
				copy.transform.position = position.Value;
			if (rotation.HasValue)
				copy.transform.rotation = rotation.Value;

			Engine.Wake(created);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> created)
		{
			GameObject copy = new GameObject(source.name);
			copy.m_Active = source.m_Active;
			copy.layer = source.layer;
			copy.tag = source.tag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null)
				copy.transform.AttachTo(parent);
			foreach (Component c in source.m_Components)
			{
				if (c is Transform)
					continue;
				Component cc = copy.AddComponentUnwoken(c.GetType());
				map[c] = cc;
				created.Add(cc);
			}
			foreach (Transform child in source.transform.m_Children)
				CopyTree(child.gameObject, copy.transform, map, created);
			return copy;
		}

		static bool IsEngineType(Type t)
		{
			return t.Assembly == typeof(Object).Assembly;
		}

		/// <summary>
		/// The field types a script's fields are saved with: plain values, engine objects and
		/// structs, [Serializable] classes of the project, and arrays and lists of those.
		/// </summary>
		static bool IsSerializable(Type t)
		{
			// Nested arrays and lists, such as List<int[]>, pass this check through the recursion,
			// whereas Unity does not serialize a collection whose elements are themselves arrays
			// or lists.
			if (t.IsArray)
				return IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngineType(t))
				return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static FieldInfo[] FieldsOf(Type type)
		{
			FieldInfo[] fields;
			if (s_Fields.TryGetValue(type, out fields))
				return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly)
						continue;
					if (IsEngineType(t) || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType)))
						list.Add(f);
				}
			}
			fields = list.ToArray();
			s_Fields[type] = fields;
			return fields;
		}

		/// <summary>
		/// A new script's saved fields start as the engine makes them: empty arrays, lists and
		/// strings, and new [Serializable] objects, where the script left them null.
		/// </summary>
		public static void InitFields(object target, int depth)
		{
			if (depth > MaxDepth || IsEngineType(target.GetType()))
				return;
			foreach (FieldInfo f in FieldsOf(target.GetType()))
			{
				if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(f.FieldType) || IsEngineType(f.FieldType))
					continue;
				Type t = f.FieldType;
				object value = null;
				if (t.IsArray)
					value = Array.CreateInstance(t.GetElementType(), 0);
				else if (t == typeof(string))
					value = string.Empty;
				else if (!t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				{
					value = Activator.CreateInstance(t, true);
					InitFields(value, depth + 1);
				}
				if (value != null)
					f.SetValue(target, value);
			}
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in FieldsOf(source.GetType()))
				f.SetValue(target, CopyValue(f.GetValue(source), map, depth + 1));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null)
				return null;
			if (value is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string || value is Delegate || depth > MaxDepth)
				return value;
			if (value is Array)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
					copy.SetValue(CopyValue(source.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList source = (IList)value;
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in source)
					copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			if (type.IsValueType && IsEngineType(type))
				return value;
			// The copy takes the runtime type of the value and the fields of that type, so a
			// derived instance stays derived; Unity serializes a plain [Serializable] field as its
			// declared type and drops the subclass.
			if (type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false))
			{
				object copy = type.IsValueType ? value : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				if (!type.IsValueType && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map, depth);
				return copy;
			}
			return value;
		}
	}
}
