/*
 * Specializes a nut trigger so that hitting an object that is not invincible boosts every Boost
 * listener, optionally grants invincibility, and attaches an effect to the hit object. The base
 * trigger handling runs after that. On enable, a coroutine picks an upgrade tier from _upgrades,
 * and that tier overrides the boost amount, boost duration, FX and target effect used by later
 * hits.
 */
using UnityEngine;
using System.Collections;

public class HotNutCollider : NutCollider 
{
	[System.Serializable]
	public class SUpgrade
	{
		public GameObject _FX;
		public BasicEffect _targetEffect;
		public float _boostAmount 			= 2.0f;
		public float _boostDuration 		= 2.0f;
		public int _optionID				= -1;
	}
	
	public BasicEffect m_EffectOnTarget;
	public string m_TargetAttachNodeName = "";
	public bool _setInvincible;
	public SUpgrade[] _upgrades;
	
	private float _boostAmount;
	private float _boostDuration;
	private BasicEffect _targetEffectToUse;
	
	protected override void OnEnable()
	{
		_targetEffectToUse = m_EffectOnTarget;
		StartCoroutine(UpdateItem());
		base.OnEnable();
	}
	
	IEnumerator UpdateItem()
	{
		// Waits one frame before reading options, so a hit in the first frame after enabling still
		// uses the earlier boost values.
		yield return null;
		// The highest index whose option is -1 or owned wins. For example, with options -1, 5, 7
		// and only 5 owned, the level is 1. If nothing qualifies, tier 0 is still used.
		int updateLevel = 0;
		for(int i = 0; i < _upgrades.Length; i++)
		{
			if (_upgrades[i]._FX != null)
				_upgrades[i]._FX.SetActiveRecursively(false);

			if ((_upgrades[i]._optionID == -1) || QuavaVoAPIUtilities.GetHasOption(_upgrades[i]._optionID))
			{
				updateLevel = i;
			}
		}
		
		// This is false only when _upgrades is empty, which leaves the boost values and effect
		// unchanged.
		if (updateLevel < _upgrades.Length)
		{
			
			_boostAmount = _upgrades[updateLevel]._boostAmount;
			_boostDuration = _upgrades[updateLevel]._boostDuration;
			if (_upgrades[updateLevel]._FX != null)
				_upgrades[updateLevel]._FX.SetActiveRecursively(true);
			
			if (_upgrades[updateLevel]._targetEffect != null)
			{
				_targetEffectToUse = _upgrades[updateLevel]._targetEffect;
			}
		}
	}
	
	public override void OnTriggerEnter(Collider other)
	{
		// test for invincibility
		bool isInvincible = false;
		// An IsInvincible listener on the hit object, such as InvincibilityListener, writes the
		// answer into the ref flag.
		Messenger<bool>.Broadcast(other.gameObject, "IsInvincible", ref isInvincible);
		if (!isInvincible)
		{
			Messenger<float, float>.BroadcastToAllListeners("Boost", ref _boostAmount, ref _boostDuration);
			if (_setInvincible)
			{
				Messenger<bool, float>.BroadcastToAllListeners("SetInvincible", ref _setInvincible, ref _boostDuration);
			}
			
			if (_targetEffectToUse != null)
			{
				int numPlays = 0;
				// The attached effect lasts for the same duration as the boost.
				Messenger<BasicEffect, float, int, string>.Broadcast( other.gameObject, "AttachEffect", ref _targetEffectToUse, ref _boostDuration, ref numPlays, ref m_TargetAttachNodeName);
			}
		}
		base.OnTriggerEnter(other);
	}
}
