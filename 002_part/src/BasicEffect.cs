using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An effect: PlayEffect makes a playing copy of an effect prefab, which lasts m_Duration seconds
/// and then destroys itself (0 or less: until stopped).
/// A BasicEffect on the player's object (one with no duration, placed by the scene) also hears
/// "AttachEffect" and "StopAllEffects" sent to that object: it plays copies attached to the
/// player and stops them all. Every BasicEffect listens on its own object only, so a copy, which
/// is an object of its own, hears nothing that is sent to the player.
/// </summary>
public class BasicEffect : MonoBehaviour
{
	public float m_Duration = 2.0f;

	private List<BasicEffect> m_Attached = new List<BasicEffect>();

	public static BasicEffect PlayEffect(GameObject Target, BasicEffect Prefab)
	{
		if (null == Prefab)
			return null;
		return Play(Prefab, Target.transform, Prefab.m_Duration);
	}

	public static void StopEffect(ref BasicEffect Effect)
	{
		Destroy(Effect.gameObject);
		Effect = null;
	}

	/// <summary>
	/// A live copy at the given place, that goes after Duration seconds if that is above 0.
	/// </summary>
	private static BasicEffect Play(BasicEffect Prefab, Transform At, float Duration)
	{
		BasicEffect Effect = (BasicEffect)Instantiate(Prefab, At.position, Prefab.transform.rotation);
		Effect.gameObject.active = true;
		Effect.m_Duration = Duration;
		if (Duration > 0.0f)
			Destroy(Effect.gameObject, Duration);
		return Effect;
	}

	void OnEnable()
	{
		Messenger<BasicEffect, float, int, string>.AddListener(gameObject, "AttachEffect", OnAttachEffect);
		Messenger.AddListener(gameObject, "StopAllEffects", OnStopAllEffects);
	}

	void OnDisable()
	{
		Messenger<BasicEffect, float, int, string>.RemoveListener(gameObject, "AttachEffect", OnAttachEffect);
		Messenger.RemoveListener(gameObject, "StopAllEffects", OnStopAllEffects);
	}

	/// <summary>
	/// Plays a copy parented to the named child (this object when there is none). Every sender
	/// gives index 0, so the index in the sequence is not used.
	/// </summary>
	void OnAttachEffect(ref BasicEffect Prefab, ref float Duration, ref int Index, ref string AttachPoint)
	{
		Transform Point = string.IsNullOrEmpty(AttachPoint) ? null : transform.Find(AttachPoint);
		if (null == Point)
			Point = transform;
		BasicEffect Effect = Play(Prefab, Point, Duration);
		Effect.transform.parent = Point;
		// Copies that have ended by themselves are dropped from the list.
		m_Attached.RemoveAll(Old => null == Old);
		m_Attached.Add(Effect);
	}

	void OnStopAllEffects()
	{
		foreach (BasicEffect Effect in m_Attached)
			Destroy(Effect.gameObject);
		m_Attached.Clear();
	}
}
