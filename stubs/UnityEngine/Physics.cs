// Stand-in for the engine: a plain physics step. Colliders are boxes aligned with the world axes;
// each fixed step moves the bodies by their velocity, and pairs that start or stop overlapping,
// where one side has a Rigidbody or CharacterController, get OnTriggerEnter / OnTriggerExit on the
// scripts of both objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force,
		Acceleration,
		Impulse,
		VelocityChange,
	}

	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4,
	}

	public class Collider : Component
	{
		bool m_Enabled = true;
		/// <summary>
		/// The box, in the object's own space.
		/// </summary>
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		internal void Bounds(out Vector3 min, out Vector3 max)
		{
			// Rotation is ignored, so a turned collider tests as an unrotated box; Unity's
			// BoxCollider turns with its transform.
			Vector3 c = transform.TransformPoint(center);
			Vector3 s = Vector3.Scale(transform.lossyScale, size) * 0.5f;
			Vector3 half = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
			min = c - half;
			max = c + half;
		}

		/// <summary>
		/// The body this collider moves with: a Rigidbody or CharacterController on its object or
		/// a parent.
		/// </summary>
		internal Component Body()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				Component body = t.gameObject.GetComponent<Rigidbody>();
				if (body == null)
					body = t.gameObject.GetComponent<CharacterController>();
				if (body != null)
					return body;
			}
			return null;
		}

		internal bool Overlaps(Collider other)
		{
			Vector3 aMin, aMax, bMin, bMax;
			Bounds(out aMin, out aMax);
			other.Bounds(out bMin, out bMax);
			return aMin.x <= bMax.x && bMin.x <= aMax.x && aMin.y <= bMax.y && bMin.y <= aMax.y && aMin.z <= bMax.z && bMin.z <= aMax.z;
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			Vector3 min, max;
			Bounds(out min, out max);
			float near = 0.0f;
			float far = distance;
			for (int axis = 0; axis < 3; axis++)
			{
				float o = ray.origin[axis];
				float d = ray.direction[axis];
				if (Mathf.Abs(d) < 1e-8f)
				{
					if (o < min[axis] || o > max[axis])
						return false;
					continue;
				}
				float t1 = (min[axis] - o) / d;
				float t2 = (max[axis] - o) / d;
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
				if (near > far)
					return false;
			}
			// Only distance and point are set; Unity also fills the normal and the collider.
			hitInfo.distance = near;
			hitInfo.point = ray.GetPoint(near);
			return true;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1.0f;
		public bool isKinematic;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: velocity = velocity + force * (Time.fixedDeltaTime / mass); break;
				case ForceMode.Acceleration: velocity = velocity + force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity = velocity + force / mass; break;
				default: velocity = velocity + force; break;
			}
		}

		public void AddTorque(Vector3 torque)
		{
			angularVelocity = angularVelocity + torque * (Time.fixedDeltaTime / mass);
		}

		/// <summary>
		/// Pushes the body away from the point, less the further it is, nothing beyond the radius.
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 away = position - explosionPosition;
			float distance = away.magnitude;
			if (distance > explosionRadius)
				return;
			float falloff = explosionRadius > 0.0f ? 1.0f - distance / explosionRadius : 1.0f;
			AddForce(away.normalized * (explosionForce * falloff));
		}

		public void MovePosition(Vector3 position)
		{
			this.position = position;
		}

		/// <summary>
		/// Sleep is not modelled, so this does nothing.
		/// </summary>
		public void WakeUp()
		{
		}

		internal void Step(float dt)
		{
			if (isKinematic)
				return;
			// No gravity, drag or collision response, unlike a Unity Rigidbody, which uses gravity
			// by default.
			transform.position = transform.position + velocity * dt;
			float speed = angularVelocity.magnitude;
			if (speed > 0.0f)
				transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocity / speed) * transform.rotation;
		}
	}

	public class CharacterController : Component
	{
		public CollisionFlags Move(Vector3 motion)
		{
			// Always moves the full motion and returns None; Unity's controller stops at colliders
			// and reports the touched sides.
			transform.position = transform.position + motion;
			return CollisionFlags.None;
		}
	}

	public static class Physics
	{
		static HashSet<KeyValuePair<Collider, Collider>> s_Touching = new HashSet<KeyValuePair<Collider, Collider>>();
		static HashSet<int> s_Ignored = new HashSet<int>();

		/// <summary>
		/// The project's collision matrix: objects of these two layers never touch.
		/// </summary>
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
			if (ignore)
				s_Ignored.Add(key);
			else
				s_Ignored.Remove(key);
		}

		static bool Ignored(Collider a, Collider b)
		{
			int layer1 = a.gameObject.layer;
			int layer2 = b.gameObject.layer;
			return s_Ignored.Contains(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2));
		}

		internal static void Step(float dt)
		{
			List<Collider> colliders = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.m_Active)
					continue;
				Rigidbody body = go.GetComponent<Rigidbody>();
				if (body != null)
					body.Step(dt);
				foreach (Collider c in go.GetComponents<Collider>())
				{
					if (c.enabled)
						colliders.Add(c);
				}
			}

			HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
			{
				Component bodyA = colliders[i].Body();
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Component bodyB = colliders[j].Body();
					if ((bodyA == null && bodyB == null) || bodyA == bodyB || Ignored(colliders[i], colliders[j]))
						continue;
					// Every overlapping pair counts, whether or not either collider is a trigger;
					// Unity sends trigger messages only when one of them is a trigger, and
					// OnCollisionEnter otherwise.
					if (colliders[i].Overlaps(colliders[j]))
						touching.Add(new KeyValuePair<Collider, Collider>(colliders[i], colliders[j]));
				}
			}
			foreach (KeyValuePair<Collider, Collider> pair in touching)
			{
				if (!s_Touching.Contains(pair))
					Notify(pair, "OnTriggerEnter");
			}
			foreach (KeyValuePair<Collider, Collider> pair in s_Touching)
			{
				if (!touching.Contains(pair) && Alive(pair.Key) && Alive(pair.Value))
					Notify(pair, "OnTriggerExit");
			}
			s_Touching = touching;
		}

		static bool Alive(Collider c)
		{
			return c != null && c.gameObject.active && c.enabled;
		}

		static void Notify(KeyValuePair<Collider, Collider> pair, string message)
		{
			Tell(pair.Key, pair.Value, message);
			Tell(pair.Value, pair.Key, message);
		}

		/// <summary>
		/// The collider's object hears it, and the object of its body when that is another one.
		/// </summary>
		static void Tell(Collider self, Collider other, string message)
		{
			if (!Alive(self) || !Alive(other))
				return;
			List<GameObject> targets = new List<GameObject> { self.gameObject };
			Component body = self.Body();
			if (body != null && body.gameObject != self.gameObject)
				targets.Add(body.gameObject);
			foreach (GameObject go in targets)
			{
				foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
				{
					if (mb.m_Awoken && !mb.m_Destroyed)
						mb.SendEngineMessage(message, other);
				}
			}
		}

		internal static void Reset()
		{
			s_Touching.Clear();
		}
	}
}
