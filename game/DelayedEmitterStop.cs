/*
 * Switches off effect1's particle emitter emitstopef1 seconds after this component starts, and
 * destroys nothing.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class DelayedEmitterStop : MonoBehaviour {

	public float emitstopef1;

	public GameObject effect1;

	public virtual IEnumerator  Start (){
		yield return new WaitForSeconds (emitstopef1);
		effect1.GetComponent<ParticleEmitter>().emit = false;
	}
	
}
