using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GameSpecific;

[Serializable]
public class InstantCast : Spell
{
	// Set this to true when an instant cast spell has a mesh.
	public bool parent;
	
	public virtual IEnumerator  Start (  ) 
	{
		// The short delay gives the spawner time to set caster and target before they are read.
		yield return new WaitForSeconds (0.1f);
		if ( target != null ) 
		{
			ApplyTargetModifier();
		}
		if ( lifespan != -1 ) 
		{
			Destroy ( gameObject, lifespan );
		}
		//cast this instant spell relative to our caster
		if ( parent ) 
		{
			if ( action.instantiateType == ActionSpawnType.CasterRelative ) 
			{
				gameObject.transform.parent = caster.transform;
			}
			else 
			{
				if ( action.instantiateType == ActionSpawnType.TargetRelative && target ) 
				{
					gameObject.transform.parent = target.transform;
				}
			}
		}
		// With no target the effect still plays out its lifespan but deals nothing.
		if ( !target ) 
		{
			if(GameManager.multiplayer)
			{
				//kill the instant cast on all clients
				//we still needed to get the lifespan, etc for it to impact other screens
				network.SendMessage("DestroyObject", gameObject);
				yield break;
			}
			else
			{
				yield break;
			}
		}

		SendLastAttacker( target, caster );
		// Points from the target toward this spell, flattened to the ground plane and scaled by
		// ten.
		Vector3 pushback = (this.transform.position - target.transform.position);
		pushback.y = 0;
		pushback = pushback.normalized * action.pushback * 10;
		
		if(GameManager.multiplayer)
		{
			//cache damage for multiplayer

			Hashtable remoteAttack = new Hashtable();
			int id = ((Creature)target.gameObject.GetComponent( typeof(Creature) )).networkID;
			remoteAttack["targetIndex"] = id;
			remoteAttack["caster"] = caster ? ((Creature)caster.GetComponent( typeof(Creature) )).networkObjectID : -1;
			remoteAttack["target"] = ((Creature)target.gameObject.GetComponent( typeof(Creature) )).networkObjectID;
			remoteAttack["pushback"] = pushback;
			remoteAttack["pushup"] = action.pushup;
			remoteAttack["damage"] = action.damage;
			remoteAttack["damageOverTime"] = action.damageOverTime;
			
			//do local damage against our target
			target.gameObject.SendMessage( "ShowImpactWithPosition", this.transform.position, SendMessageOptions.DontRequireReceiver );
			target.gameObject.SendMessage( "HurtCreature", SendMessageOptions.DontRequireReceiver );
			
			//send message to damage this target to other connections
			network.SendMessage("SendAttack", remoteAttack);
			// Multiplayer stops here, so retribution, local damage and the combat meter run only
			// offline.
			yield break;
		}
		
		ApplyRetribution( target.gameObject );
		target.SendMessage( "Pushback", pushback, SendMessageOptions.DontRequireReceiver );
		target.SendMessage( "Pushup", action.pushup, SendMessageOptions.DontRequireReceiver );
		target.SendMessage( "LoseHealth", action.damage, SendMessageOptions.DontRequireReceiver );
		target.SendMessage( "LoseHealthOverTime", action.damageOverTime, SendMessageOptions.DontRequireReceiver );
		
		// Only player-cast spells fill the combat meter.
		if (caster && caster.tag == "Player")
			PlayerManager.Get().FillCombatMeter(action.identifier);
	}
}
