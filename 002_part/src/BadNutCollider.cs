/*
 * Starts a camera FOV wobble for every listener and, if an effect is set, asks the entering object
 * to attach it for the wobble's duration, but only when that object does not report itself
 * invincible. The base trigger handling runs afterwards in both cases.
 */
using System;
using UnityEngine;

public class BadNutCollider : NutCollider
{
    public BasicEffect m_EffectOnTarget;
    public String m_TargetAttachNodeName = string.Empty;

    public float _fovEffectDuration = 5.0f;
    public float _fovEffectAmplitude = 10.0f;
    public float _fovEffectFrequency = 2.0f;
    public float _fovEffectFrequencyDampen = 2.0f;

    public override void OnTriggerEnter(Collider other)
    {
        bool isInvincible = false;

        // isInvincible stays false unless a listener on the entering object sets it.
        Messenger<bool>.Broadcast(other.gameObject, "IsInvincible", ref isInvincible);
        if (false == isInvincible)
        {
            Messenger<float, float, float, float>.BroadcastToAllListeners("PlayFOVEffect", ref _fovEffectDuration, ref _fovEffectAmplitude, ref _fovEffectFrequency, ref _fovEffectFrequencyDampen);
            
            if (null != m_EffectOnTarget)
            {
                int boneNodeIdx = 0;
                Messenger<BasicEffect, float, int, string>.Broadcast(other.gameObject, "AttachEffect", ref m_EffectOnTarget, ref _fovEffectDuration, ref boneNodeIdx, ref m_TargetAttachNodeName);
            }
        }

        base.OnTriggerEnter(other);
    }
}
