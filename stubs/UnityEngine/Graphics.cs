// Stand-in for the engine: plain holders for what would be drawn and animated. Nothing is drawn;
// renderers, materials, textures and GUI text keep their values, the camera converts points with a
// real perspective projection, and animation states keep time as the frames pass, with the calls
// of their clips' events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public Material[] sharedMaterials = new Material[0];
		[NonSerialized] bool m_Instanced;

		/// <summary>
		/// The renderer's own copy of its material, made on first use.
		/// </summary>
		public Material material
		{
			get
			{
				if (!m_Instanced)
				{
					sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
					m_Instanced = true;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				m_Instanced = true;
			}
		}

		public Material[] materials
		{
			get { return sharedMaterials; }
			set { sharedMaterials = value; }
		}

		/// <summary>
		/// Nothing is culled: a renderer is seen while it is enabled on an active object.
		/// </summary>
		public bool isVisible
		{
			get { return enabled && gameObject.active; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			m_Offsets[propertyName] = offset;
		}

		public Vector2 GetTextureScale(string propertyName)
		{
			return Vector2.one;
		}

		public void SetFloat(string propertyName, float value)
		{
			m_Floats[propertyName] = value;
		}

		public void SetColor(string propertyName, Color color)
		{
			m_Colors[propertyName] = color;
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
	}

	public class GUIText : Behaviour
	{
		public string text = string.Empty;
		public Material material = new Material();
	}

	public static class GUI
	{
		internal static HashSet<string> s_Tapped = new HashSet<string>();

		/// <summary>
		/// The host taps the GUI button with this text in the next frame.
		/// </summary>
		public static void Tap(string text)
		{
			s_Tapped.Add(text);
		}

		public static bool Button(Rect position, string text)
		{
			return s_Tapped.Remove(text);
		}
	}

	public static class Gizmos
	{
		public static void DrawSphere(Vector3 center, float radius)
		{
		}
	}

	/// <summary>
	/// A perspective camera looking along its forward axis.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fov = 60.0f;

		/// <summary>
		/// The first enabled camera on an active object tagged MainCamera.
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.tag == "MainCamera")
						return c;
				}
				return null;
			}
		}

		public static Camera mainCamera
		{
			get { return main; }
		}

		float HalfHeight(float depth)
		{
			return Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad) * depth;
		}

		float Aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		/// <summary>
		/// A viewport point (0..1 across the screen, z the distance in front of the camera) in
		/// world space.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			Vector3 local = new Vector3((position.x * 2.0f - 1.0f) * h * Aspect, (position.y * 2.0f - 1.0f) * h, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(local.z);
			if (Mathf.Abs(h) < 1e-6f)
				return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, local.z);
			float x = (local.x / (h * Aspect) + 1.0f) * 0.5f;
			float y = (local.y / h + 1.0f) * 0.5f;
			return new Vector3(x * Screen.width, y * Screen.height, local.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, 1.0f));
			return new Ray(transform.position, far - transform.position);
		}
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8,
	}

	public enum AnimationBlendMode
	{
		Blend = 0,
		Additive = 1,
	}

	public class AnimationClip : Object
	{
		internal List<AnimationEvent> m_Events = new List<AnimationEvent>();

		public AnimationClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }

		public void AddEvent(AnimationEvent evt)
		{
			m_Events.Add(evt);
		}
	}

	/// <summary>
	/// A call that a clip makes as it plays past the time: the method of that name, on the scripts
	/// of the animation's object, with the object as its argument.
	/// </summary>
	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public Object objectReferenceParameter;
	}

	[Serializable]
	public class AnimationState
	{
		public AnimationClip clip;
		public bool enabled;
		public float weight = 1.0f;
		public WrapMode wrapMode;
		public float time;
		public float speed = 1.0f;
		public int layer;
		public AnimationBlendMode blendMode;

		public string name { get { return clip.name; } }
		public float length { get { return clip.length; } }

		public float normalizedTime
		{
			get { return length > 0.0f ? time / length : 0.0f; }
			set { time = value * length; }
		}

		public float normalizedSpeed
		{
			get { return length > 0.0f ? speed / length : 0.0f; }
			set { speed = value * length; }
		}

		/// <summary>
		/// Moves the time on; a clip that plays once stops at its end, a looping one wraps.
		/// </summary>
		internal void Advance(float dt)
		{
			time += dt * speed;
			if (time < length || length <= 0.0f)
				return;
			if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong)
				time %= length;
			else if (wrapMode == WrapMode.ClampForever)
				time = length;
			else
			{
				enabled = false;
				time = 0.0f;
			}
		}
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		List<AnimationState> m_States = new List<AnimationState>();

		/// <summary>
		/// Adds a clip the animation can play, as the object's animation list in the editor would.
		/// </summary>
		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState state = new AnimationState();
			state.clip = clip.name == newName ? clip : new AnimationClip(newName, clip.length);
			m_States.Add(state);
			if (this.clip == null)
				this.clip = clip;
		}

		public AnimationState this[string name]
		{
			get { return m_States.Find(s => s.name == name); }
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		/// <summary>
		/// Plays the named clip and stops the others on its layer.
		/// </summary>
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
				return false;
			foreach (AnimationState other in m_States)
			{
				if (other != state && other.layer == state.layer && other.enabled)
				{
					other.enabled = false;
					other.time = 0.0f;
				}
			}
			state.enabled = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState state in m_States)
			{
				state.enabled = false;
				state.time = 0.0f;
			}
		}

		public void Rewind()
		{
			foreach (AnimationState state in m_States)
				state.time = 0.0f;
		}

		/// <summary>
		/// Moves the playing clips on and makes the calls of the events they play past.
		/// </summary>
		internal void Advance(float dt)
		{
			if (!enabled)
				return;
			foreach (AnimationState state in m_States)
			{
				if (!state.enabled)
					continue;
				float from = state.time;
				state.Advance(dt);
				foreach (AnimationEvent evt in state.clip.m_Events)
				{
					if (evt.time > from && evt.time <= from + dt * state.speed)
					{
						foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
							mb.SendEngineMessage(evt.functionName, evt.objectReferenceParameter);
					}
				}
			}
		}
	}
}
