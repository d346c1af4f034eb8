/*
 * Each damage or damage-over-time message this object receives raises the event named by
 * eventIdentifier through EventManager. SetLastAttacker and ApplyModifier have empty bodies, so
 * those messages are accepted and do nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class EventOnDamage : MonoBehaviour
{
	public string eventIdentifier;

	public EventOnDamage()
	{
		// No check guards this value, so HandleEvent receives it on every hit even when it is left
		// empty.
		eventIdentifier = string.Empty;
	}

	/// <summary>
	/// The damage amount is ignored. Any int or float damage message raises the same event.
	/// </summary>
	public virtual void LoseHealth( int v )
	{
		LoseHealth();
	}

	public virtual void LoseHealth( float v )
	{
		LoseHealth();
	}

	public virtual void LoseHealthOverTime( int v )
	{
		LoseHealthOverTime();
	}

	public virtual void LoseHealthOverTime( float v )
	{
		LoseHealthOverTime();
	}

	public virtual void SetLastAttacker( GameObject attacker )
	{
	}

	public virtual void ApplyModifier( GameSpecific.StatisticModifier modifier )
	{
	}

	public virtual void LoseHealth()
	{
		EventManager.Get().HandleEvent(eventIdentifier);
	}

	public virtual void LoseHealthOverTime()
	{
		EventManager.Get().HandleEvent(eventIdentifier);
	}

	public virtual void Main()
	{
	}
}
