/*
 * Switches between two groups of particle effects when the player leaves this trigger. First every
 * effect in both groups is turned off. Then only the group chosen by the player's position along
 * this object's local x axis is turned back on. There is one step every yieldCount seconds.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class HumanVillageSombrero : MonoBehaviour {

	public string identifier = string.Empty;
	
	public GameObject[] GroupLeft = new GameObject[0];
	public GameObject[] GroupRight = new GameObject[0];

	public int yieldCount = 1;
	
		
	/// <summary>
	/// Both world positions are only rotated into this object's axes, with no translation, and
	/// compared on x. Equal values pick side 1.
	/// </summary>
	public virtual void  OnTriggerExit ( Collider coll  ){
		if (coll.gameObject.tag != "Player") return;
		
		//Player closer to gameobject->right; otherwise gameobject closer to player->left
		if (transform.InverseTransformDirection(transform.position).x <= transform.InverseTransformDirection(coll.gameObject.transform.position).x)
			StartCoroutine(HandleSide(1));
		else 
			StartCoroutine(HandleSide(2));
	}
		
	
	/// <summary>
	/// Each effect waits yieldCount seconds before it changes. With two effects per group and
	/// yieldCount 1, a full run takes 6 s. Another exit starts a second run next to one still
	/// going.
	/// </summary>
	public virtual IEnumerator  HandleSide ( int side  ){
		foreach (GameObject effect in GroupLeft){
			yield return new WaitForSeconds(yieldCount);
					
			//Disable render
			effect.GetComponent<ParticleRenderer>().enabled = false;
					
			//Disable emit particles
			effect.particleEmitter.emit = false;
					
		}
		
		foreach (GameObject effect in GroupRight){
			yield return new WaitForSeconds(yieldCount);
					
			//Disable render
			effect.GetComponent<ParticleRenderer>().enabled = false;
					
			//Disable emit particles
			effect.particleEmitter.emit = false;
					
		}

		// Any side other than 1 turns GroupRight back on.
		if (side == 1) {
			foreach (GameObject effect in GroupLeft) {
				yield return new WaitForSeconds (yieldCount);
						
				//Enable render
				effect.GetComponent<ParticleRenderer> ().enabled = true;
						
				//Enable emit particles
				effect.particleEmitter.emit = true;
						
			}
		} else {
			foreach (GameObject effect in GroupRight) {
				yield return new WaitForSeconds (yieldCount);
						
				//Enable render
				effect.GetComponent<ParticleRenderer> ().enabled = true;
						
				//Enable emit particles
				effect.particleEmitter.emit = true;
						
			}
		}
	}
	
}
