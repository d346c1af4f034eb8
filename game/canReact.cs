/*
 * One second after anything enters this trigger, sets canReact to true on the creature's beta_Ai
 * component. The component is found by name and the value is written through reflection, as a
 * property if there is one and otherwise as a field.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class canReact : MonoBehaviour {

	public GameObject creature;


	public virtual IEnumerator  OnTriggerEnter (Collider other ){
		yield return new WaitForSeconds (1);
		Component ai = creature.GetComponent("beta_Ai");
		System.Reflection.PropertyInfo reactProperty = ai.GetType().GetProperty("canReact");
		if (reactProperty != null) reactProperty.SetValue(ai, true, null);
		else ai.GetType().GetField("canReact").SetValue(ai, true);
	}
	
}
