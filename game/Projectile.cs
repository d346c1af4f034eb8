using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GameSpecific;
using Boo.Lang;

[Serializable]
public class Projectile : Spell
{
	// Projectiles only. If this is true then the spell will track a target
	public bool trackTarget;
	
	// Projectiles Only. The speed of the projectile.
	public float speed;
	
	// Projectiles Only. If set to true then the projectile is destroyed when it hits a collider.
	public bool collisionDestroy;
	
	// Projectiles Only. Set to true if additional effect should be placed on impact.
	public bool impactEffect;
	public GameObject postEffect;
	private Vector3 initialDirection;
	// Projectiles Only. Set a layer that should be avoided when projectile collides with a target.
	public string avoidLayer = string.Empty;
	// Projectiles Only. Set the Y offset distance so a projectile hits the chest of a target by default.
	public float offsetY=1;
	
	public virtual IEnumerator  Start (  ) 
	{
		// Unlike the area effect, this waits for a caster in multiplayer too; initialDirection
		// stays zero until then.
		while  ( !caster ) 
		{
			yield return null;
		}
		if  ( lifespan != ( -1  )  ) 
		{
			Destroy ( gameObject, lifespan );
		}
		// Captured once; not used for movement, since every frame overwrites dir.
		initialDirection = transform.TransformDirection ( Vector3.forward );
	}
	
	public virtual void Update()
	{
		Vector3 dir = initialDirection.normalized;
		// Tracking steers toward the offset point while facing the target's origin.
		if ( ( trackTarget && target )  ) 
		{
			dir = ( ( target.transform.position + Vector3.up * offsetY ) - transform.position).normalized;
			transform.LookAt ( target.transform.position );
			// Within 2 units a self-destruct is scheduled one second later, so a tracker that
			// misses the trigger is still removed; this is re-invoked every frame while close.
			if ( Vector3.Distance ( transform.position, target.transform.position ) < 2 ) 
			{
				Invoke ( "SelfDestruct", 1 );
			}
		}
		else
		{
			dir = transform.forward;
		}
		// Speed is in units per second, independent of frame rate.
		transform.position += dir * Time.deltaTime * speed;
	}

	public virtual void  OnTriggerEnter ( Collider coll  ) 
	{
		// Anything that is not the assigned target only spawns the post-effect and optionally
		// destroys the projectile; without a target, every contact takes this branch.
		if ( coll.gameObject != target || coll.gameObject.layer == 2 )
		{
			if ( postEffect ) 
			{
				GameObject newEffect = ( GameObject  )GameObject.Instantiate( postEffect, transform.position, Quaternion.identity );
				newEffect.SendMessage("SetCaster", caster );
				newEffect.SendMessage ( "SetTarget", target );
			}
			if ( collisionDestroy ) 
			{
				SelfDestruct();
			}
			return;
		}
		else
		{
			//rules for apply damage / debuffs
			if ( coll.gameObject == caster || LayerMask.LayerToName(coll.gameObject.layer) == avoidLayer) 
			{
				return;
			}
			// Reaching this branch already implies coll is the target, so this check never rejects
			// here.
			if ( action.instantiateType == ActionSpawnType.TargetRelative && coll.gameObject != target ) 
			{
				return;
			}
			if ( coll.gameObject.GetComponent( typeof(MeleeGizmo) ) ) 
			{
				return;
			}
			Vector3 dir = (this.transform.position - coll.transform.position);
			dir.y = 0;
			dir = dir.normalized * action.pushback * 10;
			// Records the caster before damage so kill credit is set when health drops.
			SendLastAttacker( coll.gameObject, caster );
			
			////RPC
			if ( GameManager.multiplayer ) 
			{
				//cache damage for multiplayer
				Hashtable remoteAttack = new Hashtable();
				int id = ((Creature)coll.gameObject.GetComponent( typeof(Creature) )).networkID;
				remoteAttack["targetIndex"] = id;
				// In multiplayer a caster with no Creature component throws here.
				remoteAttack["caster"] = ((Creature)caster.GetComponent( typeof(Creature) )).networkObjectID;
				remoteAttack["pushback"] = dir;
				remoteAttack["pushup"] = action.pushup;
				remoteAttack["damage"] = action.damage;
				remoteAttack["target"] = ((Creature)coll.gameObject.GetComponent( typeof(Creature) )).networkObjectID;
				remoteAttack["damageOverTime"] = action.damageOverTime;
				
				//local impact and damage code
				coll.gameObject.SendMessage ( "ShowImpactWithPosition", this.transform.position, SendMessageOptions.DontRequireReceiver );
				coll.gameObject.SendMessage ( "HurtCreature", SendMessageOptions.DontRequireReceiver );
				
				//rpc on server for other clients
				network.SendMessage( "SendAttack", remoteAttack );
				
				//apply additional VFX post-effect
				if ( postEffect ) 
				{
					remoteAttack = new Hashtable();
					remoteAttack["effect"] = postEffect;
					remoteAttack["position"] = this.transform.position;
					remoteAttack["rotation"] = this.transform.rotation;
					remoteAttack["caster"] = caster;
					remoteAttack["target"] = coll.gameObject;
					network.SendMessage("SpawnEffect", remoteAttack );
				}
				
				//remove projectile on server and clients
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
					GameObject newEffect = ( GameObject  )GameObject.Instantiate( postEffect, transform.position, Quaternion.identity );
					newEffect.SendMessage("SetCaster", caster );
					newEffect.SendMessage ( "SetTarget", target );
				}
				if (caster && caster.tag == "Player")
					PlayerManager.Get().FillCombatMeter(action.identifier);
				
				// Offline, without collisionDestroy the projectile keeps flying and can hit the
				// target again.
				if ( collisionDestroy ) 
				{
					SelfDestruct();
				}
			}
		}
	}
	
	void SelfDestruct () 
	{
		Destroy ( gameObject );
	}
}
