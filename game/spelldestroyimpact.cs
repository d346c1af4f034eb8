/*
 * Destroys this object after destruction seconds, or destructionAfterCollision seconds after any
 * trigger contact, whichever comes first.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Spelldestroyimpact : MonoBehaviour {

	public float destruction;
	public float destructionAfterCollision;


	public virtual void  Start (){
		Destroy (gameObject, destruction);
	}

	public virtual void  OnTriggerEnter (Collider other ){
		Destroy (gameObject, destructionAfterCollision);
	}
	
}
