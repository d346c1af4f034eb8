/*
 * Carries one cast's caster, target and Action, filled in through setter methods, and applies
 * effects by sending messages to those objects. SetDamage and SetDamageOverTime create an Action
 * when none is set, while SetPushback and SetInstantiateType need one already assigned. The
 * modifier and retribution helpers are protected, so subclasses call them.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using System;
[Serializable]
public class Spell : MonoBehaviour
{
	[HideInInspector] public int casterID;
	public float lifespan;
	public GameObject caster;
	public GameObject target;
	/// <summary>
	/// Runs a scene-wide GameObject.Find by name on every read and returns null when no such object
	/// exists.
	/// </summary>
	public GameObject network { get { return GameObject.Find("$NetworkManager"); } }
	public Action action;
		
	public virtual void SetCaster ( GameObject _caster )
	{
		caster = _caster;
	}	
	
	public virtual void SetCasterID ( int _id )
	{
		casterID = _id;
	}
	
	public virtual void SetTarget ( GameObject _target )
	{
		target = _target;
	}
	
	public virtual void SetPushback ( int _push )
	{
		action.pushback = _push;
	}
		
	public virtual void SetAction ( Action _action )
	{
		action = _action;
	}
	
	/// <summary>
	/// Only true changes the spawn type; false keeps whatever the Action already holds.
	/// </summary>
	public virtual void SetInstantiateType ( bool parentTarget )
	{
		if (parentTarget)
			action.instantiateType = GameSpecific.ActionSpawnType.TargetRelative;
	}

	public virtual void SendLastAttacker ( GameObject defender, GameObject attacker )
	{
		defender.SendMessage("SetLastAttacker",attacker);
	}

	public virtual void SetDamage ( float _damage )
	{
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(action, null))
			action = new Action();
		action.damage = _damage;
	}

	public virtual void SetDamage ( float _damage, Vector3 _dot )
	{
		SetDamage(_damage);
		action.damageOverTime = _dot;
	}

	public virtual void SetDamageOverTime ( Vector3 _dot )
	{
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(action, null))
			action = new Action();
		action.damageOverTime = _dot;
	}

	protected virtual void ApplyCasterModifier ()
	{
		GameSpecific.StatisticModifier[] modifiers = action.modifierCaster;
		int currentIndex = 0;
		int length = modifiers.Length;
		while (currentIndex < length)
		{
			// Sent with the default options, so Unity logs an error if the caster has no
			// ApplyModifier receiver.
			caster.SendMessage("ApplyModifier", modifiers[currentIndex]);
			currentIndex++;
		}
	}

	protected virtual void ApplyTargetModifier ()
	{
		GameSpecific.StatisticModifier[] modifiers = action.modifierTarget;
		int currentIndex = 0;
		int length = modifiers.Length;
		while (currentIndex < length)
		{
			target.SendMessage("ApplyModifier", modifiers[currentIndex]);
			currentIndex++;
		}
	}

	protected virtual void ApplyRetribution ( GameObject defender )
	{
		Creature defData = (Creature)defender.GetComponent(typeof(Creature));
		if (!defData) return; // Not a creature.

		// Retribution is a percentage of the action's damage. For example, 40 damage against
		// retribution 25 sends 10 as LoseHealth, and a caster without a receiver is ignored.
		float trueRetribution = (action.damage * defData.GetRetribution()) / 100;
		caster.SendMessage("LoseHealth",trueRetribution,SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void Main ()
	{
	}
}
