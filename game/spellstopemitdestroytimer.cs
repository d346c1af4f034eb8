/*
 * Stops effect1's particle emitter after emitstopef1 seconds and effect2's after a further
 * emitstopef2 seconds, then destroys this object destruction seconds later. The waits add up, so
 * values of 1, 2 and 3 remove the object at 6 s.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class Spellstopemitdestroytimer : MonoBehaviour {

	public float destruction;
	public float emitstopef1;
	public float emitstopef2;


	public GameObject effect1;
	public GameObject effect2;

	
	
	public virtual IEnumerator  Start (){
		yield return new WaitForSeconds (emitstopef1);
		effect1.GetComponent<ParticleEmitter>().emit = false;
		yield return new WaitForSeconds (emitstopef2);
		effect2.GetComponent<ParticleEmitter>().emit = false;
		Destroy (gameObject, destruction);
	}
	
}
