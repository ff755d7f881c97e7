/*
 * Lets an entering object break through dynamite if it reports invincibility or a dynamite helmet.
 * Breaking through plays an effect and hides the linked object, or else destroys the parent or
 * this object; otherwise HitDynamite goes to every listener.
 */
using UnityEngine;

public class DynamiteCollider : MonoBehaviour
{
    public BasicEffect m_EffectBreakThrough;
    public GameObject m_ObjToHideOnCollide;

    void OnTriggerEnter(Collider other)
    {
        bool isInvincible = false;

        Messenger<bool>.Broadcast(other.gameObject, "IsInvincible", ref isInvincible);
        if (false == isInvincible)
        {
            // The helmet check writes into the same flag, so a true answer here counts as breaking
            // through.
            Messenger<bool>.Broadcast(other.gameObject, "CheckHelmetDynamite", ref isInvincible);
        }

        if (isInvincible)
        {
            if (null != m_EffectBreakThrough)
                BasicEffect.PlayEffect(gameObject, m_EffectBreakThrough);

            if (null != m_ObjToHideOnCollide)
                m_ObjToHideOnCollide.SetActiveRecursively(false);
            else if (null != transform.parent)
                Destroy(transform.parent.gameObject);
            else
                Destroy(gameObject);
        }
        else
        {
            Messenger.BroadcastToAllListeners("HitDynamite");

            if (null != m_ObjToHideOnCollide)
                m_ObjToHideOnCollide.SetActiveRecursively(false);
        }
    }
}
