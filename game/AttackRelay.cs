/*
 * Resends the pushback, damage, damage-over-time, attacker and modifier messages that this object
 * receives to target, unchanged, through SendMessage. DontRequireReceiver lets target have no
 * handler without raising an error, but target itself must be assigned.
 */
using System;
using UnityEngine;

/// <summary>
/// Forwards hits on this object to target, which also shows its impact.
/// </summary>
[Serializable]
public class AttackRelay : MonoBehaviour
{
	public GameObject target;

	public AttackRelay()
	{
	}

	public virtual void Pushback( Vector3 magnitude )
	{
		target.SendMessage("Pushback", magnitude, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void LoseHealth( float damage )
	{
		target.SendMessage("LoseHealth", damage, SendMessageOptions.DontRequireReceiver);
		// This runs only after the damage message and carries no argument, so target's ShowImpact
		// handlers run once its LoseHealth handlers have finished.
		target.SendMessage("ShowImpact", SendMessageOptions.DontRequireReceiver);
	}

	public virtual void LoseHealthOverTime( Vector3 damageOverTime )
	{
		target.SendMessage("LoseHealthOverTime", damageOverTime, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void SetLastAttacker( GameObject attacker )
	{
		target.SendMessage("SetLastAttacker", attacker, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void ApplyModifier( GameSpecific.StatisticModifier modifier )
	{
		target.SendMessage("ApplyModifier", modifier, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void Main()
	{
	}
}
