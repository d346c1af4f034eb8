/*
 * A Spell subclass that acts as a trigger volume. It hits Creatures that enter it, pushing each
 * one horizontally away from the volume and applying the action's damage, modifiers and effects.
 * Start schedules self-destruction after lifespan; in single-player it first waits until a caster
 * is assigned. In multiplayer a hit sends only the impact and hurt messages locally, then hands a
 * Hashtable of network IDs and values to the network object. It then asks the network object to
 * spawn any post-effect and to destroy the volume. In single-player the hit is applied directly
 * through SendMessage calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GameSpecific;

[Serializable]
public class AreaOfEffect : Spell
{
	public bool trackTarget;
	public bool impactEffect;
	public GameObject postEffect;

	
	public virtual IEnumerator  Start (  ) 
	{
		// In multiplayer the loop is skipped, so the lifespan timer starts even with no caster.
		while  ( !GameManager.multiplayer && !caster ) 
		{
			yield return null;
		}
		// A lifespan of -1 means no timed destruction, so the volume lasts until something else
		// destroys it.
		if  ( lifespan != ( -1  )  ) 
		{
			Destroy ( gameObject, lifespan );
		}
	}

	public virtual void  OnTriggerEnter ( Collider coll  ) {
		//exceptions: do not deal damage if we are an NPC and seek other NPC's
		if ( caster && caster.GetComponent(typeof(NPC)) && coll.gameObject.GetComponent(typeof(NPC)))
		{
			return;
		}
		// Only objects with a Creature component go on from here, so scenery and the caster itself
		// pass through.
		if ( coll.gameObject == caster || !coll.gameObject.GetComponent( typeof(Creature) )) 
		{
			return;
		}
		// A target-relative spawn hits only its designated target; other creatures entering are
		// ignored.
		if ( action.instantiateType == ActionSpawnType.TargetRelative && coll.gameObject != target ) 
		{
			return;
		}
		Vector3 dir = (this.transform.position - coll.transform.position);
		dir.y = 0;
		// Example: with pushback 0.5 and an offset of (3,2,4), y is zeroed to (3,0,4), normalized
		// to (0.6,0,0.8), then scaled by 5 to (3,0,4). The vector points from the creature toward
		// the volume.
		dir = dir.normalized * action.pushback * 10;
		if ( GameManager.multiplayer ) 
		{
			//cache single target values;
			Hashtable remoteSpellHit = new Hashtable();
			// The payload carries two identifiers for the target: networkID as targetIndex and
			// networkObjectID as target.
			int id = ((Creature)coll.gameObject.GetComponent( typeof(Creature) )).networkID;
			if ( caster != null )
				remoteSpellHit["caster"] = ((Creature)caster.GetComponent( typeof(Creature) )).networkObjectID;
			else
				remoteSpellHit["caster"] = -1;
			remoteSpellHit["targetIndex"] = id;
			remoteSpellHit["pushback"] = dir;
			remoteSpellHit["pushup"] = action.pushup;
			remoteSpellHit["damage"] = action.damage;
			remoteSpellHit["target"] = ((Creature)coll.gameObject.GetComponent( typeof(Creature) )).networkObjectID;
			remoteSpellHit["damageOverTime"] = action.damageOverTime;
			
			//local impact and damage code
			coll.gameObject.SendMessage ( "ShowImpactWithPosition", this.transform.position, SendMessageOptions.DontRequireReceiver );
			// The damage numbers are not applied here; they travel to other connections inside the
			// SendAttack payload.
			coll.gameObject.SendMessage ( "HurtCreature", SendMessageOptions.DontRequireReceiver );
			
			//rpc on server for other clients
			network.SendMessage( "SendAttack", remoteSpellHit );
			
			//apply additional VFX post-effect
			if ( postEffect ) 
			{
				// The post-effect payload carries GameObject references and a transform, not
				// network IDs.
				remoteSpellHit = new Hashtable();
				remoteSpellHit["effect"] = postEffect;
				remoteSpellHit["position"] = this.transform.position;
				remoteSpellHit["rotation"] = this.transform.rotation;
				remoteSpellHit["caster"] = caster;
				remoteSpellHit["target"] = coll.gameObject;
				network.SendMessage("SpawnEffect", remoteSpellHit);
			}
			
			//remove aoe on server and clients
			network.SendMessage( "DestroyObject", this.gameObject );
		}
		else
		{
			ApplyRetribution( coll.gameObject );
			coll.gameObject.SendMessage ( "Pushback", dir, SendMessageOptions.DontRequireReceiver );
			coll.gameObject.SendMessage ( "Pushup", action.pushup, SendMessageOptions.DontRequireReceiver );
			coll.gameObject.SendMessage ( "LoseHealth", action.damage, SendMessageOptions.DontRequireReceiver );
			coll.gameObject.SendMessage ( "LoseHealthOverTime", action.damageOverTime, SendMessageOptions.DontRequireReceiver );
			foreach ( GameSpecific.StatisticModifier mod  in action.modifierTarget ) 
			{
				coll.gameObject.SendMessage ( "ApplyModifier", mod, SendMessageOptions.DontRequireReceiver );
			}
			if ( impactEffect ) 
			{
				coll.gameObject.SendMessage( "ShowImpactWithPosition", this.transform.position, SendMessageOptions.DontRequireReceiver );
			}
			if ( postEffect ) 
			{
				// The effect spawns with identity rotation and receives the spell's target, which
				// can differ from the creature just hit.
				GameObject newEffect = ( GameObject  )GameObject.Instantiate( postEffect, this.transform.position, Quaternion.identity );
				newEffect.SendMessage("SetCaster", caster );
				newEffect.SendMessage ( "SetTarget", target );
			}
		}
	}
}
