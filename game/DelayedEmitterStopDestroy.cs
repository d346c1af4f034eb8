/*
 * Waits emitstopef1 seconds, stops effect1's particle emitter, and then schedules this object's
 * destruction a further destruction seconds later.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class DelayedEmitterStopDestroy : MonoBehaviour {

	public float destruction;
	public float emitstopef1;

	public GameObject effect1;


	public virtual IEnumerator  Start (){
		yield return new WaitForSeconds (emitstopef1);
		effect1.GetComponent<ParticleEmitter>().emit = false;
		Destroy (gameObject, destruction);
	}
	
}
