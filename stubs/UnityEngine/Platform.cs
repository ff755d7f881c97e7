// Stand-in for the engine: time, the application, input, screen, saved preferences, web requests,
// logging and the small attribute and enum types the scripts use. Values the device would give
// (platform, reachability, touches, tilt, keys) are set by the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		internal static float s_Time;
		internal static float s_DeltaTime;
		internal static int s_FrameCount;

		public static float time { get { return s_Time; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// Follows the simulated clock, so time-outs repeat too.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_Time; } }
		public static int frameCount { get { return s_FrameCount; } }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork,
	}

	public static class Application
	{
		internal static string s_LoadedLevelName = string.Empty;

		/// <summary>
		/// The game is built for Android and iPhone only; Android unless the host says otherwise.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>
		/// The last address OpenURL was asked to open.
		/// </summary>
		public static string openedURL { get; private set; }

		public static bool isEditor { get { return false; } }
		public static bool isLoadingLevel { get { return Engine.IsLoading; } }
		public static string loadedLevelName { get { return s_LoadedLevelName; } }

		/// <summary>
		/// Loads happen at the end of the frame.
		/// </summary>
		public static void LoadLevel(string name)
		{
			Engine.QueueLoad(name, false);
		}

		public static void LoadLevelAdditive(string name)
		{
			Engine.QueueLoad(name, true);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			return Engine.QueueLoad(name, true);
		}

		public static void OpenURL(string url)
		{
			openedURL = url;
			Debug.Log("OpenURL: " + url);
		}

		/// <summary>
		/// The application quits at the end of the frame.
		/// </summary>
		public static void Quit()
		{
			Engine.RequestQuit();
		}

		internal static void Reset()
		{
			s_LoadedLevelName = string.Empty;
			platform = RuntimePlatform.Android;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			openedURL = null;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		internal bool m_Additive;

		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1.0f : 0.0f; } }
	}

	public static class Resources
	{
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.m_Done = true;
			return op;
		}
	}

	public struct Touch
	{
		public Vector2 position;

		public Touch(Vector2 position)
		{
			this.position = position;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32,
	}

	public static class Input
	{
		static List<Touch> s_Touches = new List<Touch>();
		static HashSet<int> s_MouseHeld = new HashSet<int>();
		static HashSet<int> s_MouseDown = new HashSet<int>();
		static HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

		public static Vector3 acceleration { get; set; } = new Vector3(0.0f, 0.0f, -1.0f);
		public static Vector3 mousePosition { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;

		public static int touchCount { get { return s_Touches.Count; } }

		public static Touch GetTouch(int index)
		{
			return s_Touches[index];
		}

		public static bool GetMouseButton(int button)
		{
			return s_MouseHeld.Contains(button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return s_MouseDown.Contains(button);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_KeysDown.Contains(key);
		}

		/// <summary>
		/// The device has no joystick or keyboard axes.
		/// </summary>
		public static float GetAxisRaw(string axisName)
		{
			return 0.0f;
		}

		/// <summary>
		/// The host puts a finger on the screen at a point, in pixels, or lifts it (null). The
		/// mouse follows the first finger, as on a device.
		/// </summary>
		public static void SetTouch(Vector2? position)
		{
			s_Touches.Clear();
			if (position.HasValue)
			{
				s_Touches.Add(new Touch(position.Value));
				mousePosition = position.Value;
				if (s_MouseHeld.Add(0))
					s_MouseDown.Add(0);
			}
			else
				s_MouseHeld.Remove(0);
		}

		/// <summary>
		/// The host presses a key for the next frame.
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			s_KeysDown.Add(key);
		}

		internal static void EndFrame()
		{
			s_MouseDown.Clear();
			s_KeysDown.Clear();
		}

		internal static void Reset()
		{
			s_Touches.Clear();
			s_MouseHeld.Clear();
			s_MouseDown.Clear();
			s_KeysDown.Clear();
			acceleration = new Vector3(0.0f, 0.0f, -1.0f);
			mousePosition = Vector3.zero;
			multiTouchEnabled = true;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 800;
		public static int height { get; set; } = 480;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get; set; } = "stand-in-device-0001";
	}

	public static class Network
	{
		public static bool isServer { get { return false; } }
	}

	/// <summary>
	/// Kept in memory and written to the file at FilePath on Save and when the application quits.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_Values = new Dictionary<string, string>();
		static string s_FilePath;

		/// <summary>
		/// Setting the path reads the file there, if there is one.
		/// </summary>
		public static string FilePath
		{
			get { return s_FilePath; }
			set
			{
				s_FilePath = value;
				Load();
			}
		}

		internal static void Load()
		{
			s_Values = new Dictionary<string, string>();
			if (s_FilePath != null && File.Exists(s_FilePath))
				s_Values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(s_FilePath));
		}

		public static void Save()
		{
			if (s_FilePath != null)
				File.WriteAllText(s_FilePath, JsonSerializer.Serialize(s_Values));
		}

		public static bool HasKey(string key)
		{
			return s_Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			s_Values.Remove(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string value;
			return s_Values.TryGetValue(key, out value) && value.StartsWith("i:") ? int.Parse(value.Substring(2), CultureInfo.InvariantCulture) : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			s_Values[key] = "i:" + value.ToString(CultureInfo.InvariantCulture);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string value;
			return s_Values.TryGetValue(key, out value) && value.StartsWith("s:") ? value.Substring(2) : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			s_Values[key] = "s:" + value;
		}
	}

	/// <summary>
	/// A real HTTP GET of the address. It finishes before the constructor returns, so a run does
	/// not depend on how long the network takes.
	/// </summary>
	public class WWW
	{
		static HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public string url { get; private set; }
		public string text { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }

		public WWW(string url)
		{
			this.url = url;
			text = string.Empty;
			try
			{
				using (HttpResponseMessage response = s_Client.GetAsync(url).GetAwaiter().GetResult())
				{
					text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
					if (!response.IsSuccessStatusCode)
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		/// <summary>
		/// The request was read whole when it was made, so nothing is left to release.
		/// </summary>
		public void Dispose()
		{
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			Console.WriteLine("Exception: " + exception);
		}
	}

	public struct LayerMask
	{
		static List<string> s_Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water" };

		/// <summary>
		/// Layers the project names beyond the built-in ones, as its settings would.
		/// </summary>
		public static void SetLayerName(int layer, string name)
		{
			while (s_Names.Count <= layer)
				s_Names.Add(string.Empty);
			s_Names[layer] = name;
		}

		public static int NameToLayer(string layerName)
		{
			return s_Names.IndexOf(layerName);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent)
		{
		}
	}
}
