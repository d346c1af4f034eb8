/*
 * Destroys itself after destruction seconds. On its first trigger contact with a collider not
 * tagged Player, it spawns explosion at its own position and rotation, removes the explosion after
 * explosionTimerDestroy seconds and removes itself after destructionAfterCollision seconds.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Spelldestroyexplode : MonoBehaviour {

	public float destruction;
	public float destructionAfterCollision;

	
	public GameObject explosion;
	public float explosionTimerDestroy;

	[HideInInspector]
	public float timer;


	public virtual void  Start (){
		Destroy (gameObject, destruction);
	} 

	public virtual void  OnTriggerEnter (Collider other ){
		// timer works as a one-shot latch, so only the first qualifying hit explodes.
		// Player-tagged contacts leave it at zero.
		if (timer == 0){
			if (other.collider.tag != "Player"){
				Vector3 position = transform.gameObject.transform.position;
				Quaternion rotation = transform.gameObject.transform.rotation;
				Destroy (gameObject, destructionAfterCollision);
				GameObject expl = Instantiate(explosion, position, rotation) as GameObject;
				Destroy (expl, explosionTimerDestroy);
				timer++;
			}
		}
	}
	
}
