using System;
using UnityEngine;

/// <summary>
/// Forwards hits on this object to target. ShowImpact receives the same damage value as LoseHealth.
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

	public virtual void LoseHealth( int damage )
	{
		target.SendMessage("LoseHealth", damage, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("ShowImpact", damage, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void LoseHealthOverTime( Vector3 damageOverTime )
	{
		target.SendMessage("LoseHealthOverTime", damageOverTime, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void Main()
	{
	}
}
