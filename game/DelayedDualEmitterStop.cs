/*
 * Stops two particle effects one after the other and then destroys this object. After emitstopef1
 * seconds the first effect stops emitting. After a further emitstopef2 seconds the second one
 * stops. The object is removed destruction seconds after that.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class DelayedDualEmitterStop : MonoBehaviour {

	public float destruction;
	public float emitstopef1;
	public float emitstopef2;


	public GameObject effect1;
	public GameObject effect2;


	public virtual IEnumerator  Start (){
		yield return new WaitForSeconds (emitstopef1);
		Component emitter = effect1.GetComponent("EllipsoidGOPEmitter");
		// The component is looked up by its name, so its emit member is set through reflection, as
		// a property if there is one and otherwise as a field.
		System.Reflection.PropertyInfo emitProperty = emitter.GetType().GetProperty("emit");
		if (emitProperty != null) emitProperty.SetValue(emitter, false, null);
		else emitter.GetType().GetField("emit").SetValue(emitter, false);
		yield return new WaitForSeconds (emitstopef2);
		effect2.GetComponent<ParticleEmitter>().emit = false;
		Destroy (gameObject, destruction);
	}
	
}
