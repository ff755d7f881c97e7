using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.Json;
using UnityEngine;

public static class Utilities
{
	public static bool AreFloatsEqual(float A, float B)
	{
		return Mathf.Abs(A - B) < Constants.s_SmallDelta;
	}

	/// <summary>
	/// A 0-255 colour channel as 0-1.
	/// </summary>
	public static float ColorRGBAToScalar(int Value)
	{
		return (float)Value / Constants.s_MaxRGBA;
	}

	/// <summary>
	/// The component on the object itself or the nearest parent that has one.
	/// </summary>
	public static T GetComponentInParents<T>(GameObject Target) where T : Component
	{
		for (Transform Current = Target.transform; Current != null; Current = Current.parent)
		{
			T Found = Current.GetComponent<T>();
			if (Found != null)
				return Found;
		}
		return null;
	}

	/// <summary>
	/// Seconds since 1 January 1970, UTC.
	/// </summary>
	public static int GetSeconds()
	{
		return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	public static void LogError(GameObject Source, string Message)
	{
		Debug.LogError(Source.name + ": " + Message);
	}

	/// <summary>
	/// Keeps a string, or an ISerializable object as the entries its GetObjectData writes (name,
	/// type and value), in PlayerPrefs under the key.
	/// </summary>
	public static void Save<T>(string Key, T Value)
	{
		if (Value is string)
		{
			PlayerPrefs.SetString(Key, (string)(object)Value);
			return;
		}
		SerializationInfo Info = new SerializationInfo(typeof(T), new FormatterConverter());
		((ISerializable)Value).GetObjectData(Info, new StreamingContext(StreamingContextStates.Persistence));
		List<string[]> Entries = new List<string[]>();
		foreach (SerializationEntry Entry in Info)
			Entries.Add(new string[] { Entry.Name, Entry.ObjectType.FullName, Convert.ToString(Entry.Value, CultureInfo.InvariantCulture) });
		PlayerPrefs.SetString(Key, JsonSerializer.Serialize(Entries));
	}

	/// <summary>
	/// What Save kept under the key, through the type's deserializing constructor; null when the
	/// key is missing.
	/// </summary>
	public static T Load<T>(string Key) where T : class
	{
		if (!PlayerPrefs.HasKey(Key))
			return null;
		string Text = PlayerPrefs.GetString(Key);
		if (typeof(T) == typeof(string))
			return (T)(object)Text;
		SerializationInfo Info = new SerializationInfo(typeof(T), new FormatterConverter());
		foreach (string[] Entry in JsonSerializer.Deserialize<List<string[]>>(Text))
		{
			Type EntryType = Type.GetType(Entry[1]);
			Info.AddValue(Entry[0], Convert.ChangeType(Entry[2], EntryType, CultureInfo.InvariantCulture), EntryType);
		}
		ConstructorInfo Constructor = typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
			new Type[] { typeof(SerializationInfo), typeof(StreamingContext) }, null);
		return (T)Constructor.Invoke(new object[] { Info, new StreamingContext(StreamingContextStates.Persistence) });
	}
}
