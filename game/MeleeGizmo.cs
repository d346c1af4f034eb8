using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using static GameSpecific;

[Serializable]
public class MeleeGizmo : Spell
{
	public bool	oneHit;
	public bool	armed;
	public bool player;
	public Collider[] gizmoColliders;

	public virtual void Start()
	{
		// Colliders are toggled only when the owning hierarchy contains a Player (checked at Start, as
		// the level code adds the Player to a creature prefab after it is instantiated).
		player = (transform.root.gameObject.GetComponentInChildren<Player>() != null);
	}

	//arm melee gizmo
	public virtual IEnumerator  ArmGizmo ( float duration  ) 
	{
		// Re-arming restarts the timer instead of stacking disarm calls.
		CancelInvoke ( "DisableGizmo" );
		Invoke ( "DisableGizmo", duration );
		armed = true;
		if ( player ) 
		{
			foreach ( Collider coll in gizmoColliders ) 
			{
				coll.enabled = true;
			}
		}
		// Runs fully at once; the return value only satisfies the coroutine signature.
		return UnityRuntimeServices.EmptyEnumerator;
	}
	
	public virtual void  OnTriggerEnter ( Collider coll  ) 
	{
		if ( !armed ) 
		{
			return;
		}
		// Skips the wielder's own root, the gizmo itself and other melee gizmos so weapons do not
		// hit each other.
		if ( coll.gameObject == gameObject.transform.root.gameObject)
		{
			return;
		}
		else if ( coll.gameObject == gameObject )
		{
			return;
		}
		else if( coll.gameObject.GetComponent(typeof( MeleeGizmo ) ) ) 
		{
			return;
		}
		//exceptions: do not deal damage if we are an NPC and seek other NPC's
		if ( caster && caster.GetComponent(typeof(NPC)) && coll.gameObject.GetComponent(typeof(NPC)))
		{
			return;
		}
		//if multiplayer and not PvP, then do not damage other players
		if(GameManager.multiplayer && !GameManager.pvp)
		{
			//exception only applies to units with the player tag
			if ( gameObject.transform.root.gameObject.tag == "Player" && coll.gameObject.GetComponent ( typeof( Player ) ) )
			{
				return;
			}
		}
		Vector3 dir = (this.transform.position - coll.transform.position);
		dir.y = 0;
		dir = dir.normalized * action.pushback * 10;
		// Non-creatures in multiplayer fall through to the local path below.
		if ( GameManager.multiplayer && coll.gameObject.GetComponent( typeof(Creature) ) ) 
		{
			//cache single target values;
			Hashtable remoteSpellHit = new Hashtable();
			int id = ((Creature)coll.gameObject.GetComponent( typeof(Creature) )).networkID;
			remoteSpellHit["targetIndex"] = id;
			remoteSpellHit["caster"] = caster ? ((Creature)caster.GetComponent( typeof(Creature) )).networkObjectID : -1;
			remoteSpellHit["pushback"] = dir;
			remoteSpellHit["pushup"] = action.pushup;
			remoteSpellHit["target"] = ((Creature)coll.gameObject.GetComponent( typeof(Creature) )).networkObjectID;
			remoteSpellHit["damage"] = action.damage;
			remoteSpellHit["damageOverTime"] = action.damageOverTime;
			
			//local impact and damage code
			coll.gameObject.SendMessage ( "ShowImpactWithPosition", this.transform.position, SendMessageOptions.DontRequireReceiver );
			coll.gameObject.SendMessage ( "HurtCreature", SendMessageOptions.DontRequireReceiver );
			
			//rpc on server for other clients
			network.SendMessage("SendAttack", remoteSpellHit);
			if ( oneHit ) 
			{
				DisableGizmo();
			}
		}
		else
		{	
			ApplyRetribution( coll.gameObject );
			coll.gameObject.SendMessage ( "Pushback", dir, SendMessageOptions.DontRequireReceiver );
			coll.gameObject.SendMessage ( "Pushup", action.pushup, SendMessageOptions.DontRequireReceiver );
			coll.gameObject.SendMessage ( "LoseHealth", action.damage, SendMessageOptions.DontRequireReceiver );
			coll.gameObject.SendMessage ( "LoseHealthOverTime", action.damageOverTime, SendMessageOptions.DontRequireReceiver );
			coll.gameObject.SendMessage ( "ShowImpactWithPosition", this.transform.position, SendMessageOptions.DontRequireReceiver );
			foreach ( GameSpecific.StatisticModifier mod in action.modifierTarget )
			{
				coll.gameObject.SendMessage ( "ApplyModifier", mod, SendMessageOptions.DontRequireReceiver );
			}
			// oneHit disarms after the first target, so a single swing cannot strike several
			// creatures.
			if ( oneHit ) 
			{
				DisableGizmo();
			}
			// The meter fills only when a player hits an NPC.
			if (caster && caster.tag == "Player" &&  ( ( NPC  )(coll.gameObject.GetComponent ( typeof ( NPC  )  )) ) 
			    ) 
			{
				PlayerManager.Get().FillCombatMeter(action.identifier);
			}
		}
	}
	
	protected virtual void DisableGizmo() 
	{
		armed = false;
		if ( player ) 
		{
			foreach ( Collider coll in gizmoColliders ) 
			{
				coll.enabled = false;
			}
		}
	}
}
