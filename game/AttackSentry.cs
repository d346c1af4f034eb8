/*
 * When this object takes damage or dies, it alerts every NPC whose statistics identifier is listed
 * in targets. Each match is told to attack on sight and, if startAttacks is set, to start fighting
 * for minimumFightingTime.
 */
using System;
using UnityEngine;

[Serializable]
public class AttackSentry : MonoBehaviour
{
	public bool warnOnAttack;
	public bool warnOnDeath;
    public bool startAttacks;
	public string[] targets;
	public float minimumFightingTime;

	public AttackSentry()
	{
		warnOnAttack = true;
		warnOnDeath = true;
		minimumFightingTime = 3;
	}

	/// <summary>
	/// The damage amount is ignored here and in LoseHealthOverTime; only warnOnAttack decides
	/// whether others are warned.
	/// </summary>
	public virtual void  LoseHealth( float dmg )
	{
		if (warnOnAttack)
			WarnOthers();
	}

	public virtual void  LoseHealthOverTime( Vector3 dmg )
	{
		if (warnOnAttack)
			WarnOthers();
	}

	public virtual void  OnDeath()
	{
		if (warnOnDeath)
			WarnOthers();
	}

	public virtual void  WarnOthers()
	{
		// Scans all scene objects once per target name, so a name listed twice sends its messages
		// to matching NPCs twice.
		foreach (string target in targets)
		{
			GameObject[] allObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];

			foreach (GameObject obj in allObjects)
			{
				if (obj.GetComponent(typeof(NPC)) && ((NPC)obj.GetComponent(typeof(NPC))).statistics.identifier == target)
				{
					obj.SendMessage("SetAttackOnSight", true, SendMessageOptions.DontRequireReceiver);

                    if (startAttacks)
    					obj.SendMessage("SetFighting", minimumFightingTime, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	public virtual void Main()
	{
	}
}
