/*
 * Destroys this object destructionAfterCollision seconds after any collider enters its trigger.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Spelldestroycollision : MonoBehaviour {

	public float destructionAfterCollision;


	public virtual void  OnTriggerEnter (Collider other ){
		Destroy (gameObject, destructionAfterCollision);
	}
	
}
