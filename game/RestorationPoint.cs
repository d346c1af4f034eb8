/*
 * When a player-tagged object whose Player model is "Dysan" enters the trigger, starts that
 * Player's GainHealth and GainMana coroutines with -1, each if its flag is set.
 */
using System;
using UnityEngine;

[Serializable]
public class RestorationPoint : MonoBehaviour
{
	public bool health = true;
	public bool mana = true;
	
	public virtual void OnTriggerEnter( Collider coll )
	{
		// The tag is tested first, so GetComponent runs only on player-tagged objects.
		if ( coll.gameObject.tag == "Player" && (coll.gameObject.GetComponent(typeof(Player)) as Player).statistics.model == "Dysan" )
		{
			Player plrScript = coll.gameObject.GetComponent(typeof(Player)) as Player;
			if ( health )
			{
				plrScript.StartCoroutine_Auto(plrScript.GainHealth(-1));
			}
			if ( mana )
			{
				plrScript.StartCoroutine_Auto(plrScript.GainMana(-1));
			}
		}
	}
	
	public virtual void Main()
	{
	}
}
